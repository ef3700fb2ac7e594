namespace Unity
{
    // auto-generated
    public class GeneratedNetworkCode
    {
        // reader functions
        public static CustomNetworkSync.MyAnimatorParameter _ReadMyAnimatorParameter_CustomNetworkSync(UnityEngine.Networking.NetworkReader reader)
        {
            // Fields are read in the same order the writer emits them: name, type, bool, float,
            // packed int. Changing either side alone desynchronizes the stream.
            return new CustomNetworkSync.MyAnimatorParameter
            {
                name = reader.ReadString(),
                type = reader.ReadString(),
                _bool = reader.ReadBoolean(),
                _float = reader.ReadSingle(),
                _int = (int)reader.ReadPackedUInt32()
            };
        }
        public static CustomNetworkSync.MyAnimatorParameter[] _ReadArrayMyAnimatorParameter_None(UnityEngine.Networking.NetworkReader reader)
        {
            // [weaver] count is encoded in 2 bytes to save bandwidth in most cases
            // (we don't want to write 4 byes if we don't have to)
            var length = reader.ReadUInt16();
            // A zero count is also what the writer emits for a null array, so null arrives as an
            // empty array.
            if (length == 0)
                return new CustomNetworkSync.MyAnimatorParameter[0];

            CustomNetworkSync.MyAnimatorParameter[] value = new CustomNetworkSync.MyAnimatorParameter[length];
            // The loop counter is ushort to match the 16-bit count, so at most 65535 elements are
            // read.
            for (ushort i = 0; i < length; i++) value[i] = _ReadMyAnimatorParameter_CustomNetworkSync(reader);
            return value;
        }

        // writer functions
        public static void _WriteMyAnimatorParameter_CustomNetworkSync(UnityEngine.Networking.NetworkWriter writer, CustomNetworkSync.MyAnimatorParameter value)
        {
            writer.Write(value.name);
            writer.Write(value.type);
            writer.Write(value._bool);
            writer.Write(value._float);
            // The int is reinterpreted as uint before packing, so negative values become large
            // unsigned numbers and take more packed bytes; the reader casts back to int.
            writer.WritePackedUInt32((uint)value._int);
        }
        public static void _WriteArrayMyAnimatorParameter_None(UnityEngine.Networking.NetworkWriter writer, CustomNetworkSync.MyAnimatorParameter[] value)
        {
            // [weaver] null checks. otherwise it would throw in value.Lengththat isn't supposed to work for null.
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }

            // [weaver] count is encoded in 2 bytes to save bandwidth in most cases
            // (we don't want to write 4 byes if we don't have to)
            ushort length = (ushort)value.Length;
            writer.Write(length);
            for (ushort i = 0; i < value.Length; ++i) _WriteMyAnimatorParameter_CustomNetworkSync(writer, value[i]);
        }
    }
}
