/*
 * Serialization hooks taking zero, one or two typed arguments, one per arity.
 */
namespace LORRAVIA.Serialization {
    public interface ISerializeCallback {
        void OnSerialize();
    }

    public interface ISerializeCallback<T> {
        void OnSerialize(T arg0);
    }

    public interface ISerializeCallback<T, U> {
        void OnSerialize(T arg0, U arg1);
    }
}
