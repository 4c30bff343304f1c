/*
 * Plain data types with no behaviour. They are a Unity pose, three P3D enums for format, blend
 * mode and UV channel, and, in the Ovr namespace, enums for eye, distortion capability, headset
 * capability and headset type. The Ovr namespace also holds structs for distortion vertices and
 * meshes, frame timing, matrices, tracked pose state, field of view, an HSW display state,
 * viewports, eye render descriptions and a render API header.
 */
using System;

using UnityEngine;

/// <summary>
/// A position and a rotation, as a Unity vector and quaternion.
/// </summary>
public struct OVRPose
{
    public Vector3 position;
    public Quaternion orientation;
}

public enum P3D_Format
{
    TruecolorRGBA = 0,
    TruecolorRGB = 1,
    TruecolorA = 2,
}

public enum P3D_BlendMode
{
    AlphaBlend = 0,
    AlphaBlendRgb = 1,
    AlphaErase = 2,
    AdditiveBlend = 3,
    SubtractiveBlend = 4,
    NormalBlend = 5,
    Replace = 6
}
public enum P3D_CoordType
    {
    UV1 = 0,
    UV2 = 1
}

namespace Ovr
{
    public enum Eye
    {
        Left = 0,
        Right = 1,
        Count = 2,
    }

    /// <summary>
    /// Each value is a single bit, so capabilities combine with bitwise OR;
    /// ProfileNoTimewarpSpinWaits stands alone at bit 16.
    /// </summary>
    public enum DistortionCaps
    {
        Chromatic = 0x0001,
        TimeWarp = 0x0002,
        Vignette = 0x0008,
        NoRestore = 0x0010,
        FlipInput = 0x0020,
        SRGB = 0x0040,
        Overdrive = 0x0080,
        HqDistortion = 0x0100,

        ProfileNoTimewarpSpinWaits = 0x10000,
    };

    /// <summary>
    /// Native buffer pointers paired with their vertex and index counts.
    /// </summary>
    internal struct DistortionMesh_Raw
    {
        public IntPtr pVertexData;
        public IntPtr pIndexData;
        public uint VertexCount;
        public uint IndexCount;
    }

    public enum HmdCaps
    {
        Present = 0x0001,
        Available = 0x0002,
        Captured = 0x0004,
        ExtendDesktop = 0x0008,
        NoMirrorToWindow = 0x2000,
        DisplayOff = 0x0040,
        LowPersistence = 0x0080,
        DynamicPrediction = 0x0200,
        NoVSync = 0x1000,
        /// <summary>
        /// WritableMask covers bits 4 to 9, 12 and 13. It therefore includes NoVSync,
        /// NoMirrorToWindow, DisplayOff, LowPersistence and DynamicPrediction, but not Present,
        /// Available, Captured or ExtendDesktop.
        /// </summary>
        WritableMask = 0x33F0,
        /// <summary>
        /// ServiceMask equals WritableMask without bit 12, so NoVSync at 0x1000 is the one named
        /// flag it leaves out.
        /// </summary>
        ServiceMask = 0x23F0,
    }

    public enum HmdType
    {
        /// <summary>
        /// The values are not consecutive; 1, 2 and 5 have no name.
        /// </summary>
        None = 0,
        DK1 = 3,
        DKHD = 4,
        DK2 = 6,
        Other = 7,
    }

    public struct DistortionVertex
    {
        public Vector2f ScreenPosNDC;
        public float TimeWarpFactor;
        public float VignetteFactor;
        public Vector2f TanEyeAnglesR;
        public Vector2f TanEyeAnglesG;
        public Vector2f TanEyeAnglesB;
    }

    internal struct FrameTiming_Raw
    {
        public float DeltaSeconds;
        public double ThisFrameSeconds;
        public double TimewarpPointSeconds;
        public double NextFrameSeconds;
        public double ScanoutMidpointSeconds;
        public double EyeScanoutSeconds_0;
        public double EyeScanoutSeconds_1;
    }

    /// <summary>
    /// Sixteen floats named by row and then column and declared in that order, so the struct lays
    /// out row by row.
    /// </summary>
    internal struct Matrix4f_Raw
    {
        public float m00;
        public float m01;
        public float m02;
        public float m03;
        public float m10;
        public float m11;
        public float m12;
        public float m13;
        public float m20;
        public float m21;
        public float m22;
        public float m23;
        public float m30;
        public float m31;
        public float m32;
        public float m33;
    }

    public struct PoseStatef
    {
        public Posef ThePose;
        public Vector3f AngularVelocity;
        public Vector3f LinearVelocity;

        public Vector3f AngularAcceleration;
        public Vector3f LinearAcceleration;
        public double TimeInSeconds; 	 
    }

    public struct FovPort
    {
        public float UpTan;
        public float DownTan;
        public float LeftTan;
        public float RightTan;
    }

    public struct HSWDisplayState
    {
        public bool Displayed; 	 
        public double StartTime; 	 
        public double DismissibleTime;
    }

    public struct Recti
    {
        public Vector2i Pos;
        public Sizei Size;
    }

    public struct EyeRenderDesc
    {
        public Eye Eye;
        public FovPort Fov;
        public Recti DistortedViewport;
        public Vector2f PixelsPerTanAngleAtCenter;
        public Vector3f HmdToEyeViewOffset;
    }

    public struct RenderAPIConfigHeader
    {
        public RenderAPIType API;
        public Sizei RTSize;
        public int Multisample;
    }
}
