/*
 * Describes a lighting effect as a one-byte effect code plus four typed byte parameters, a name
 * and a V2 flag. Instances come from the constructors, from the two GetEffect factories for RGB
 * and basic colours, or from FromEffectMeta, which parses hex strings from animation metadata.
 * Clone gives an independent copy whose parameters are new objects. IsConfigurable and IsAnimation
 * classify an effect from its parameter types and its code.
 */
using Priravex.BusinessLibrary.Animation.Meta;
using Priravex.BusinessLibrary.Mesh;
using System;
using System.Linq;
using Xamarin.Forms;

namespace Priravex.BusinessLibrary.Devices
{
    public class Effect
    {
        /// <summary>
        /// Effect codes stored in CurrentEffect as bytes. Codes outside this list can still be
        /// stored, for example through FromEffectMeta.
        /// </summary>
        public enum Type
        {
            NONE                    = 0x00,
            SIMPLE_COLOR = 0x10,
            RGB_COLOR = 0x20,
            ANIM_SIMPLE             = 0x11,
            ANIM_ALTERNANCE = 0x12,
            ANIM_CHERRYLIGH = 0x21,
            ANIM_COMETE = 0x22,
            ANIM_FLASH  = 0x23,
            ANIM_BREATH = 0x24,
            ANIM_SLOWGLOW = 0x25,
            ANIM_AURORA = 0x26,
        };

        private byte m_effect;
        private EffectParam m_param_1;
        private EffectParam m_param_2;
        private EffectParam m_param_3;
        private EffectParam m_param_4;
        /// <summary>
        /// Neither constructor sets this, so it is false unless assigned.
        /// </summary>
        private bool m_v2;
        private string m_name = "";

        /// <summary>
        /// Code 0 equals Type.NONE, and each parameter starts as an EffectParam of type NONE with
        /// value 0.
        /// </summary>
        public Effect()
        {
            m_effect = 0;
            m_param_1 = new EffectParam();
            m_param_2 = new EffectParam();
            m_param_3 = new EffectParam();
            m_param_4 = new EffectParam();
        }

        /// <summary>
        /// Stores the given parameter objects themselves, so later changes to them show through
        /// this effect.
        /// </summary>
        public Effect(byte _effect, EffectParam _param_1, EffectParam _param_2, EffectParam _param_3, EffectParam _param_4, string _name)
        {
            m_effect = _effect;
            m_param_1 = _param_1;
            m_param_2 = _param_2;
            m_param_3 = _param_3;
            m_param_4 = _param_4;
            m_name = _name;
        }

        public bool V2
        {
            get { return m_v2; }
            set { m_v2 = value; }
        }

        public EffectParam Param_1
        {
            get { return m_param_1; }
            set { m_param_1 = value; }
        }

        public EffectParam Param_2
        {
            get { return m_param_2; }
            set { m_param_2 = value; }
        }

        public EffectParam Param_3
        {
            get { return m_param_3; }
            set { m_param_3 = value; }
        }

        public EffectParam Param_4
        {
            get { return m_param_4; }
            set { m_param_4 = value; }
        }

        public byte CurrentEffect
        {
            get { return m_effect; }
            set { m_effect = value; }
        }

        /// <summary>
        /// The name of the current fx
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// True when at least one of the four parameters has a type other than NONE; the values are
        /// not examined.
        /// </summary>
        public bool IsConfigurable()
        {
            return m_param_1.TypeEffect != EffectParam.Type.NONE ||
                m_param_2.TypeEffect != EffectParam.Type.NONE ||
                m_param_3.TypeEffect != EffectParam.Type.NONE ||
                m_param_4.TypeEffect != EffectParam.Type.NONE;
        }

        /// <summary>
        /// Get a new effect from the color
        /// Opaque color must be used because they are already premultiplied
        /// </summary>
        /// <param name="type"></param>
        /// <param name="color"></param>
        /// <returns></returns>
        public static Effect GetEffect(Type type, Xamarin.Forms.Color color)
        {
            // Xamarin colour channels are doubles from 0 to 1, and each is scaled by 255 and
            // truncated, so R = 0.5 gives 127. The three channels go to parameters 1 to 3 as
            // COLOR, and parameter 4 is NONE. Any other type gives null.
            if(type == Type.RGB_COLOR )
            {
                return new Effect( (byte)Type.RGB_COLOR, new EffectParam(null, EffectParam.Type.COLOR,(byte)(color.R * 255)),
                    new EffectParam(null, EffectParam.Type.COLOR, (byte)(color.G * 255)), new EffectParam(null, EffectParam.Type.COLOR, (byte)(color.B * 255)),
                    new EffectParam(null, EffectParam.Type.NONE, 0), string.Empty);
            }
            return null;
        }

        public static Effect GetEffect(Type type, BasicColor color)
        {
            // Parameter 1 is NONE with value 0xFF, parameter 2 holds the BasicColor as a byte, and
            // the remaining two are NONE. Any type except SIMPLE_COLOR gives null.
            if(type == Type.SIMPLE_COLOR)
            {
                return new Effect((byte)Type.SIMPLE_COLOR, new EffectParam(null, EffectParam.Type.NONE, 0xFF),
                    new EffectParam(null, EffectParam.Type.COLOR, (byte)color), new EffectParam(null, EffectParam.Type.NONE, 0), 
                    new EffectParam(null, EffectParam.Type.NONE, 0), string.Empty);
            }
            return null;
        }

        public static Effect FromEffectMeta(Animation.Meta.Effect effect)
        {
            var result = new Effect();
            // The id is read as hexadecimal, so "21" becomes 0x21. Byte.Parse throws
            // FormatException for non-hex text and OverflowException for values above FF.
            result.CurrentEffect = Byte.Parse(effect.Id, System.Globalization.NumberStyles.HexNumber);
            result.Name = effect.Name;
            result.V2 = effect.V2;
            int i = 0;

            // Parameters fill slots 1 to 4 in order. Any beyond the fourth are skipped, and
            // missing ones keep the NONE defaults from the constructor. Each default value is
            // parsed as hex, with the same exceptions as the id.
            foreach (var param in effect.parameters)
            {
                switch (i)
                {
                    case 0:
                        result.Param_1 = new EffectParam(param.Name, getParamTypeForString(param.Type), 
                            Byte.Parse(param.Default, System.Globalization.NumberStyles.HexNumber));
                        break;

                    case 1:
                        result.Param_2 = new EffectParam(param.Name, getParamTypeForString(param.Type), 
                            Byte.Parse(param.Default, System.Globalization.NumberStyles.HexNumber));
                        break;

                    case 2:
                        result.Param_3 = new EffectParam(param.Name, getParamTypeForString(param.Type), 
                            Byte.Parse(param.Default, System.Globalization.NumberStyles.HexNumber));
                        break;

                    case 3:
                        result.Param_4 = new EffectParam(param.Name, getParamTypeForString(param.Type), 
                            Byte.Parse(param.Default, System.Globalization.NumberStyles.HexNumber));
                        break;

                    default:
                        break;
                }
                i++;
            }
            return result;

        }

        /// <summary>
        /// Exact, case-sensitive match; any other string, including "Color" or null, maps to NONE.
        /// This is the same mapping as EffectParam.SetType.
        /// </summary>
        private static EffectParam.Type getParamTypeForString(string type)
        {
            if (type == "color")
            {
                return EffectParam.Type.COLOR;
            }
            else if (type == "time")
            {
                return EffectParam.Type.TIME;
            }
            else
            {
                return EffectParam.Type.NONE;
            }
        }

        public bool IsAnimation()
        {
            // True only for the eight ANIM_ codes; NONE, SIMPLE_COLOR, RGB_COLOR and unknown codes
            // give false.
            return m_effect == (byte)Type.ANIM_ALTERNANCE || m_effect == (byte)Type.ANIM_BREATH ||
                m_effect == (byte)Type.ANIM_AURORA || m_effect == (byte)Type.ANIM_CHERRYLIGH ||
                m_effect == (byte)Type.ANIM_COMETE || m_effect == (byte)Type.ANIM_FLASH ||
                m_effect == (byte)Type.ANIM_SLOWGLOW || m_effect == (byte)Type.ANIM_SIMPLE;
        }

        public Effect Clone()
        {
            // Each parameter is rebuilt field by field, so the copy can be edited without
            // affecting this effect.
            var other = new Effect();
            other.CurrentEffect = CurrentEffect;
            other.V2 = V2;
            other.Name = Name;
            other.Param_1 = new EffectParam();
            other.Param_1.Name = Param_1.Name;
            other.Param_1.TypeEffect = Param_1.TypeEffect;
            other.Param_1.Value = Param_1.Value;
            other.Param_2 = new EffectParam();
            other.Param_2.Name = Param_2.Name;
            other.Param_2.TypeEffect = Param_2.TypeEffect;
            other.Param_2.Value = Param_2.Value;
            other.Param_3 = new EffectParam();
            other.Param_3.Name = Param_3.Name;
            other.Param_3.TypeEffect = Param_3.TypeEffect;
            other.Param_3.Value = Param_3.Value;
            other.Param_4 = new EffectParam();
            other.Param_4.Name = Param_4.Name;
            other.Param_4.TypeEffect = Param_4.TypeEffect;
            other.Param_4.Value = Param_4.Value;
            return other;
        }


    };
}
