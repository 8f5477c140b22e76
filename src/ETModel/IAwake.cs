namespace ETModel
{
    /// <summary>
    /// Called once when the component is created through ObjectFactory or Entity.AddComponent,
    /// with the arguments given there.
    /// </summary>
    public interface IAwake
    {
        void Awake();
    }

    public interface IAwake<A>
    {
        void Awake(A a);
    }

    public interface IAwake<A, B>
    {
        void Awake(A a, B b);
    }

    public interface IAwake<A, B, C>
    {
        void Awake(A a, B b, C c);
    }
}
