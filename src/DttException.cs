using System;

namespace Obnolin
{
    class DttException : Exception
    {
        public DttException(string message, Exception inner) : base(message, inner) { }
    }

    class DttNoDatabaseResultException : DttException
    {
        public DttNoDatabaseResultException(string message, Exception inner) : base(message, inner) { }
    }

    class DttInvalidDatabaseResultException : DttException
    {
        public DttInvalidDatabaseResultException(string message, Exception inner) : base(message, inner) { }
    }

    class DttImageNotFoundException : DttException
    {
        public DttImageNotFoundException(string message, Exception inner) : base(message, inner) { }
    }

    class DttNullArgumentException : DttException
    {
        public DttNullArgumentException(string message, Exception inner) : base(message, inner) { }
    }

    class DttEmptyArgumentException : DttException
    {
        public DttEmptyArgumentException(string message, Exception inner) : base(message, inner) { }
    }

    class DttNeedsRandomizationException : DttException
    {
        public DttNeedsRandomizationException(string message, Exception inner) : base(message, inner) { }
    }
}
