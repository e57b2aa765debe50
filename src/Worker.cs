/*
 * Invokes a method by name through reflection, either directly, inside a TransactionScope, or on a
 * thread-pool delegate call with a time limit. The timed overload and DoTransactionalWork both
 * route the call through the plain four-argument DoWork. Every method traces entry and exit
 * through IWTrace.
 */
using System;
using System.Threading;
using System.Reflection;
using System.Transactions;


namespace MinoTia.EVS.CTSEdit.Utils
{
    public class Worker
    {

        /// <summary>
        /// Matches the untimed DoWork overload, which is what the timed overload binds to it.
        /// </summary>
        private delegate object DoWorkDelegate(object o, Type type, string name, params object[] p);

        /// <summary>
        /// A timeout of 0 means wait forever; any other value is in milliseconds. On success
        /// EndInvoke returns the invoked method's result or rethrows the exception the call raised.
        /// </summary>
        public static object DoWork(int timeout, object o, Type type, string name, params object[] p)
        {
            DateTime ENTRY_TIME = DateTime.UtcNow;
            if (Tracing.IWTrace.IsEntryEnabled)
            {
                Tracing.IWTrace.Entry(System.Reflection.MethodInfo.GetCurrentMethod(), ENTRY_TIME);
            }

            try
            {
                DoWorkDelegate dwd = new DoWorkDelegate(DoWork);
                IAsyncResult ar = dwd.BeginInvoke(o, type, name, p, null, null);
                bool isCompleted = ar.AsyncWaitHandle.WaitOne(timeout == 0 ? Timeout.Infinite : timeout, false);
                if (!isCompleted)
                {
                    // On timeout the call keeps running; this one-shot wait fires when it finishes
                    // so EndInvoke and handle cleanup still happen, while the caller gets
                    // TimeoutException instead of the result.
                    ThreadPool.RegisterWaitForSingleObject(ar.AsyncWaitHandle, delegate
                    {
                        // end the abandoned call once it finishes; its caller has had the timeout
                        try { dwd.EndInvoke(ar); } catch { }
                        ar.AsyncWaitHandle.Close();
                    }, null, Timeout.Infinite, true);
                    throw new System.TimeoutException();
                }
                return dwd.EndInvoke(ar);
            }
            finally
            {
                if (Tracing.IWTrace.IsExitEnabled)
                {
                    Tracing.IWTrace.Exit(System.Reflection.MethodInfo.GetCurrentMethod(), DateTime.UtcNow, ENTRY_TIME);
                }
            }
        }


        public static object DoWork(object o, Type type, string name, params object[] p)
        {
            DateTime ENTRY_TIME = DateTime.UtcNow;
            if (Tracing.IWTrace.IsEntryEnabled)
            {
                Tracing.IWTrace.Entry(System.Reflection.MethodInfo.GetCurrentMethod(), ENTRY_TIME);
            }

            try
            {
                return type.InvokeMember(name,
                    BindingFlags.InvokeMethod, null, o, p);
            }
            catch (Exception invEx)
            {
                // InvokeMember wraps exceptions from the target in TargetInvocationException, so
                // the inner one is rethrown to hand callers the method's own exception; binding
                // failures have no inner exception and rethrow unchanged.
                if (invEx.InnerException != null)
                    throw invEx.InnerException;
                else
                    throw;
            }
            finally
            {
                if (Tracing.IWTrace.IsExitEnabled)
                {
                    Tracing.IWTrace.Exit(System.Reflection.MethodInfo.GetCurrentMethod(), DateTime.UtcNow, ENTRY_TIME);
                }
            }
        }

        public static object DoTransactionalWork(object o, Type type, string name, params object[] p)
        {
            DateTime ENTRY_TIME = DateTime.UtcNow;
            if (Tracing.IWTrace.IsEntryEnabled)
            {
                Tracing.IWTrace.Entry(System.Reflection.MethodInfo.GetCurrentMethod(), ENTRY_TIME);
            }

            try
            {
                TransactionOptions txOptions = new TransactionOptions();
                // A Required scope throws when its isolation level differs from an ambient
                // transaction's, so the ambient level is reused; with none, ReadCommitted is used.
                // Example: inside a Serializable transaction the scope joins as Serializable.
                if (Transaction.Current != null && Transaction.Current.IsolationLevel != IsolationLevel.ReadCommitted)
                    txOptions.IsolationLevel = Transaction.Current.IsolationLevel;
                else
                    txOptions.IsolationLevel = IsolationLevel.ReadCommitted;

                // Five hours, though the scope's timeout is capped at
                // TransactionManager.MaximumTimeout.
                txOptions.Timeout = new TimeSpan(5, 0, 0);

                using (TransactionScope ts = new System.Transactions.TransactionScope(
                    TransactionScopeOption.Required, txOptions))
                {
                    object dwdResult = DoWork(o, type, name, p);
                    // Reached only if DoWork returns; an exception skips it, so disposing the
                    // scope rolls back or dooms the ambient transaction it joined.
                    ts.Complete();
                    return dwdResult;
                }
            }
            finally
            {
                if (Tracing.IWTrace.IsExitEnabled)
                {
                    Tracing.IWTrace.Exit(System.Reflection.MethodInfo.GetCurrentMethod(), DateTime.UtcNow, ENTRY_TIME);
                }
            }
        }
    }
}
