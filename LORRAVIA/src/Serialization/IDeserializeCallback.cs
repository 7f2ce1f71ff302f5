/*
 * Deserialization hooks taking zero, one or two typed arguments, one interface per arity.
 */
namespace LORRAVIA.Serialization {
    public interface IDeserializeCallback {
        void OnDeserialize();
    }
    public interface IDeserializeCallback<T> {
        void OnDeserialize(T arg0);
    }

    public interface IDeserializeCallback<T, U> {
        void OnDeserialize(T arg0, U arg1);
    }
}
