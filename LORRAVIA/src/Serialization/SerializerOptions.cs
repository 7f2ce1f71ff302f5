/*
 * JSON serialization options; the shared Default allows private members and keeps null values.
 */
namespace LORRAVIA.Serialization
{
    public static class SerializerOptions
    {
        public struct Json
        {
            public bool AllowPrivate;
            public bool ExcludeNull;
            public static readonly Json Default = new Json
            {
                AllowPrivate = true,
                ExcludeNull = false,
            };
        }
    }
}
