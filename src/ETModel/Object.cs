using System;

namespace ETModel
{
    /// <summary>
    /// Root of the framework's disposable objects. Dispose only marks the object disposed, and
    /// subclasses check IsDisposed first so a second call does nothing. It holds no other state,
    /// so data classes deriving from it (VersionConfig) read and write through LitJson unchanged.
    /// </summary>
    public abstract class Object: IDisposable
    {
        public bool IsDisposed { get; private set; }

        public virtual void Dispose()
        {
            this.IsDisposed = true;
        }
    }
}
