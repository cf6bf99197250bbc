// Stands in for the SytaVel phone plug-in: Activate opens nothing; a host raises OnCollected
// (category, count) through Collected, as the plug-in does when a gift is collected.
using System;

namespace SytaVel
{
    public static class Phone
    {
        public static event Action<int, int> OnCollected;

        public static void Activate()
        {
        }

        public static void Collected(int category, int count)
        {
            OnCollected?.Invoke(category, count);
        }
    }
}
