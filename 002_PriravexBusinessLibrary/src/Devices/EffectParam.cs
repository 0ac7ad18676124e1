/*
 * One effect parameter: a byte value with a NONE, COLOR or TIME type and an optional name. SetType
 * maps the exact strings "color" and "time" to their types and anything else to NONE.
 */
using System;

namespace Priravex.BusinessLibrary.Devices
{
    public class EffectParam
    {
        public enum Type
        {
            NONE = 0x00,
            COLOR = 0x01,
            TIME = 0x02,
        };

        private byte m_value;
        private Type m_type;
        private string m_name = "";

        /// <summary>
        /// Leaves value 0, type NONE and an empty name.
        /// </summary>
        public EffectParam()
        {
        }

        /// <summary>
        /// name may be null; the GetEffect factories pass null.
        /// </summary>
        public EffectParam(string name, Type type, byte value)
        {
            m_name = name;
            m_type = type;
            m_value = value;
        }

		public byte Value
        {
            get { return m_value; }
            set { m_value = value; }

        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }

        }

        public Type TypeEffect
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public void SetType(string value)
        {
            if (value == "color")
            {
                this.TypeEffect = Type.COLOR;
            }
            else if (value == "time")
            {
                this.TypeEffect = Type.TIME;
            }
            else
            {
                this.TypeEffect = Type.NONE;
            }
        }

    };
}
