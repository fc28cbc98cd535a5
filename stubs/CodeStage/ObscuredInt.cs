// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredInt: an int kept as is through its conversions.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        private int value;

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt { value = value };
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}
