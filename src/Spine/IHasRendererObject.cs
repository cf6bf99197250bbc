/*
 * Exposes the untyped object a renderer draws with, as object.
 */
namespace Spine {
	public interface IHasRendererObject {
		object RendererObject { get; }
	}
}
