/*
 * A window bound to the sample's window and modal enums that adds nothing of its own.
 */
using OpenUi;
using UnityEngine;

public class SampleWindow : Window<SampleWindowType, SampleModalType>
{

}
