namespace ETModel
{
    /// <summary>
    /// Creates components: a new instance with its Parent set, registered with Game.System for
    /// its per-frame interfaces, then Awake with the given arguments. fromPool is kept for the
    /// callers' signature; every object is created new, so a reference kept after Dispose never
    /// sees the object reused.
    /// </summary>
    public static class ObjectFactory
    {
        public static T Create<T>(bool fromPool) where T : Component, new()
        {
            T component = New<T>(null);
            (component as IAwake)?.Awake();
            return component;
        }

        public static T Create<T, A, B, C>(A a, B b, C c, bool fromPool) where T : Component, new()
        {
            T component = New<T>(null);
            (component as IAwake<A, B, C>)?.Awake(a, b, c);
            return component;
        }

        public static T CreateWithParent<T, A>(Component parent, A a, bool fromPool) where T : Component, new()
        {
            T component = New<T>(parent);
            (component as IAwake<A>)?.Awake(a);
            return component;
        }

        internal static T New<T>(Component parent) where T : Component, new()
        {
            T component = new T();
            component.Parent = parent;
            Game.System.Add(component);
            return component;
        }
    }
}
