/*
 * Shader effect that fades an element between grey and its own colours. DesaturationFactor 0 gives
 * the grey (luminance) image, 1 the original colours, values between mix the two; alpha is kept.
 * GrayscaleAttachedBehaviour sets 1 on enabled and 0 on disabled controls.
 *
 * No shader compiler is used: the pixel shader below is ps_2_0 bytecode written token by token in
 * the Direct3D 9 shader token format (32-bit little-endian tokens). It is equivalent to
 *
 *     sampler2D input : register(s0);
 *     float factor : register(c0);
 *     float4 main(float2 uv : TEXCOORD) : COLOR
 *     {
 *         float4 color = tex2D(input, uv);
 *         float gray = dot(color.rgb, float3(0.299, 0.587, 0.114));
 *         return float4(lerp(gray.xxx, color.rgb, factor), color.a);
 *     }
 *
 * WPF passes premultiplied colours; the luminance of a premultiplied colour is the premultiplied
 * luminance, so the result stays premultiplied.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace MineRex.Controls
{
    public class GrayscaleEffect : ShaderEffect
    {
        /*
         * Token layout (D3D9):
         *  instruction : bits 0-15 opcode, bits 24-27 number of parameter tokens that follow.
         *  destination : bit 31 set, bits 0-10 register number, bits 16-19 write mask (x,y,z,w),
         *                register type split in bits 28-30 (low 3 bits) and 11-12 (high 2 bits).
         *  source      : bit 31 set, bits 0-10 register number, bits 16-23 swizzle (2 bits per
         *                component, x=0 y=1 z=2 w=3; 0xE4 = .xyzw), register type as above.
         *  register types: r (temp) 0, c (const) 2, t (texture) 3, oC (colour out) 8, s (sampler) 10
         *  -> type bits: r 0x00000000, c 0x20000000, t 0x30000000, oC 0x00000800, s 0x20000800.
         */
        private static readonly uint[] s_ShaderTokens =
        {
            0xFFFF0200,                                         // ps_2_0 (version 2.0, pixel shader)

            0x05000051, 0xA00F0001,                             // def c1, ...  (opcode 0x51, 5 tokens; dst c1.xyzw)
            0x3E991687, 0x3F1645A2, 0x3DE978D5, 0x00000000,     //   0.299, 0.587, 0.114, 0.0 (luminance weights, IEEE floats)

            0x0200001F, 0x80000000, 0xB0030000,                 // dcl t0.xy    (opcode 0x1F; usage token; dst t0 mask xy)
            0x0200001F, 0x90000000, 0xA00F0800,                 // dcl_2d s0    (usage token: bit 31 + texture type 2D (2 << 27); dst s0)

            0x03000042, 0x800F0000, 0xB0E40000, 0xA0E40800,     // texld r0, t0, s0           r0 = colour of the Input brush
            0x03000008, 0x800F0001, 0x80E40000, 0xA0E40001,     // dp3 r1, r0, c1             r1 = luminance (replicated)
            0x04000012, 0x80070002, 0xA0000000, 0x80E40000, 0x80E40001, // lrp r2.xyz, c0.x, r0, r1   r2 = c0.x * r0 + (1 - c0.x) * r1
            0x02000001, 0x80080002, 0x80FF0000,                 // mov r2.w, r0.w             keep alpha
            0x02000001, 0x800F0800, 0x80E40002,                 // mov oC0, r2

            0x0000FFFF,                                         // end
        };

        public static readonly DependencyProperty InputProperty =
            ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(GrayscaleEffect), 0);

        /// <summary>
        /// Goes to register c0 (x component) of the shader.
        /// </summary>
        public static readonly DependencyProperty DesaturationFactorProperty =
            DependencyProperty.Register("DesaturationFactor", typeof(double), typeof(GrayscaleEffect),
                new UIPropertyMetadata(0.0, PixelShaderConstantCallback(0)));

        public GrayscaleEffect()
        {
            byte[] code = new byte[s_ShaderTokens.Length * sizeof(uint)];
            Buffer.BlockCopy(s_ShaderTokens, 0, code, 0, code.Length);

            PixelShader shader = new PixelShader();
            shader.SetStreamSource(new MemoryStream(code));
            PixelShader = shader;

            UpdateShaderValue(InputProperty);
            UpdateShaderValue(DesaturationFactorProperty);
        }

        /// <summary>
        /// The element's own rendering (the implicit input) unless set otherwise.
        /// </summary>
        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        public double DesaturationFactor
        {
            get { return (double)GetValue(DesaturationFactorProperty); }
            set { SetValue(DesaturationFactorProperty, value); }
        }
    }
}
