using UnityEngine;

/// <summary>
/// Main modal
/// </summary>
public class SampleModal : OpenUi.Modal<OpenUi.SampleModalType> {

}
