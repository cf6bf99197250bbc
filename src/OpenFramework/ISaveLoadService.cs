/*
 * Persists named float, int or bool values, with the overload chosen by the argument type.
 */
namespace OpenFramework
{
	public interface ISaveLoadService : IService
	{
        void SaveProperty(string name, float value);
        void SaveProperty(string name, int value);
        void SaveProperty(string name, bool value);
	}
}
