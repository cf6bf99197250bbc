// Stands in for the ir.myteam.plugin ad SDK: init shows nothing; each call is recorded.
using System.Collections.Generic;

namespace ir.myteam.plugin
{
    public static class adsdk
    {
        public static readonly List<string> calls = new List<string>();

        public static void init(string appId, bool first, bool second)
        {
            calls.Add("init " + appId + " " + first + " " + second);
        }
    }
}
