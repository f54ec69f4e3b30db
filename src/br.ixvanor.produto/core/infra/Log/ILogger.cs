/*
 * Records exceptions; LogAdapter writes each to Trace and standard error.
 */
using System;

namespace br.ixvanor.produto.core.infra.Log
{
    public interface ILogger
    {
        void Error(Exception exception);
    }
}
