/*
 * Names audio entries, such as the main theme and the button click.
 */
namespace OpenAudio
{
	public enum AudioType
	{
		audio1,
		audio2,
		main_theme,
		button_click,
		island_swipe
	}
}
