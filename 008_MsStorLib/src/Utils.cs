using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace MsStorLib
{
    internal static class Utils
    {
        /// <summary>
        /// Name of the method that calls this one, used as the trace category.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCurrentMethodName()
        {
            StackFrame frame = new StackFrame(1, false);
            System.Reflection.MethodBase method = frame.GetMethod();
            return (method == null) ? string.Empty : $"{method.DeclaringType?.Name}.{method.Name}";
        }
    }
}
