using System;

namespace ETModel
{
    /// <summary>
    /// A boot request failure carrying its kind and the HTTP code (0 when there was no response).
    /// </summary>
    public class BootRequestException : Exception
    {
        public BootRequestFailureKind Kind { get; }

        public int HttpCode { get; }

        public BootRequestException(BootRequestFailureKind kind, int httpCode, string message) : base(message)
        {
            this.Kind = kind;
            this.HttpCode = httpCode;
        }
    }
}
