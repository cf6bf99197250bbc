using UnityEngine;
using OpenUi;
public class SampleUiManager : UiManager<SampleWindowType,SampleModalType>
{

	public SampleUiManager(UiManagerSetting setting):base(setting)
	{
	}
}
