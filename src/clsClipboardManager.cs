/*
 * Two IBoard clipboards. One reads and writes Unity's system copy buffer; the other forwards both
 * calls to a static Java clipboard class and also logs each text it sets.
 */
using UnityEngine;

internal class EditorBoard : IBoard
{
	public EditorBoard()
	{
		
	}

	public void SetText(string str)
	{
		GUIUtility.systemCopyBuffer = str;
	}

	public string GetText()
	{
		return GUIUtility.systemCopyBuffer;
	}
}


internal class AndroidBoard : IBoard
{
	AndroidJavaClass cb = new AndroidJavaClass("jp.ne.donuts.uniclipboard.Clipboard");

	public AndroidBoard()
	{
		
	}

	public void SetText(string str)
	{
		Debug.Log("Set Text At AndroidBoard: " + str);
		cb.CallStatic("setText", str);
	}

	public string GetText()
	{
		return cb.CallStatic<string>("getText");
	}
}
