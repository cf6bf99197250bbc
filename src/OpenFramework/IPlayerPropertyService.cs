/*
 * Stores named int, float and bool player values, each read back with a caller-given default. Add
 * changes a value by an amount, and TryConsume reports success as a bool; the wheel spins only
 * when it returns true.
 */
namespace OpenFramework
{
	public interface IPlayerPropertyService : IService
	{
		void SetItValue(string varName, int value);
		void SetFatValue(string varName, float value);
		void SetBlValue(string varName, bool value);
		int GetItValue(string varName, int defaultValue);
		float GetFatValue(string varName, float defaultValue);
		bool GetBlValue(string varName, bool defaultValue);
		void AddItValue(string varName, int value);
		void AddFatValue(string varName, float value);
		bool TryConsumeItValue(string varName, int value);
		bool TryConsumeFatValue(string varName, float value);
	}
}
