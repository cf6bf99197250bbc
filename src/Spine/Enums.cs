/*
 * Shared Spine enums for texture wrapping, mixing, blending and path constraints. TransformMode is
 * marked Flags, so its values combine by bitwise OR and Normal, which is 0, sets no bits.
 */
using System;

namespace Spine {
	public enum TextureWrap {
		MirroredRepeat,
		ClampToEdge,
		Repeat
	}

	public enum MixPose {
		Setup,
		Current,
		CurrentLayered
	}

	public enum MixDirection {
		In,
		Out
	}

	public enum BlendMode {
		Normal,
		Additive,
		Multiply,
		Screen
	}

	public enum RotateMode {
		Tangent,
		Chain,
		ChainScale
	}

	public enum PositionMode {
		Fixed,
		Percent
	}

	public enum SpacingMode {
		Length,
		Fixed,
		Percent
	}

	[Flags]
	public enum TransformMode {
		Normal = 0,
		OnlyTranslation = 7,
		NoRotationOrReflection = 1,
		NoScale = 2,
		NoScaleOrReflection = 6,
	}
}
