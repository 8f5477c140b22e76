/*
 * Abstract event handlers that take zero to three typed arguments and are called through the
 * untyped Handle overloads of IEvent. Each class accepts only the Handle overload whose argument
 * count matches its Run. It casts the object arguments to its type parameters and passes them on
 * to Run. Every other overload throws NotSupportedException, so the caller must pass exactly as
 * many arguments as the handler declares.
 */
namespace ETModel
{
    public abstract class AEvent: IEvent
    {
        public abstract void Run();

        public void Handle()
        {
            Run();
        }

        public void Handle(object a)
        {
            throw new System.NotSupportedException();
        }

        public void Handle(object a, object b)
        {
            throw new System.NotSupportedException();
        }

        public void Handle(object a, object b, object c)
        {
            throw new System.NotSupportedException();
        }
    }

    public abstract class AEvent<A>: IEvent
    {
        public abstract void Run(A a);

        public void Handle()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// The cast throws InvalidCastException when the argument's runtime type is not A, so a
        /// handler registered under the wrong type fails here rather than in Run.
        /// </summary>
        public void Handle(object a)
        {
            this.Run((A)a);
        }

        public void Handle(object a, object b)
        {
            throw new System.NotSupportedException();
        }

        public void Handle(object a, object b, object c)
        {
            throw new System.NotSupportedException();
        }
    }

    public abstract class AEvent<A, B>: IEvent
    {
        public abstract void Run(A a, B b);

        public void Handle()
        {
            throw new System.NotSupportedException();
        }

        public void Handle(object a)
        {
            throw new System.NotSupportedException();
        }

        public void Handle(object a, object b)
        {
            this.Run((A)a, (B)b);
        }

        public void Handle(object a, object b, object c)
        {
            throw new System.NotSupportedException();
        }
    }

    public abstract class AEvent<A, B, C>: IEvent
    {
        public abstract void Run(A a, B b, C c);

        public void Handle()
        {
            throw new System.NotSupportedException();
        }

        public void Handle(object a)
        {
            throw new System.NotSupportedException();
        }

        public void Handle(object a, object b)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Arguments are cast in order, so their positions must match A, B and C.
        /// </summary>
        public void Handle(object a, object b, object c)
        {
            this.Run((A)a, (B)b, (C)c);
        }
    }
}
