/*
 * Checks Worker's by-name calls against the nested Target class. Its methods give a plain sum,
 * throw an exception, sleep for a set time, or read the isolation level of the current
 * transaction. The facts expect DoWork to rethrow the target's own exception, the timeout overload
 * to throw TimeoutException when the call runs past the limit, and DoTransactionalWork to run at
 * ReadCommitted unless a transaction is already ambient.
 */
using System;
using System.Threading;
using System.Transactions;
using Xunit;
using MinoTia.EVS.CTSEdit.Utils;

public class WorkerTests
{
    public class Target
    {
        public int Add(int a, int b) { return a + b; }
        public void Fail() { throw new InvalidOperationException("failed"); }
        public int Sleep(int ms) { Thread.Sleep(ms); return ms; }
        public IsolationLevel Isolation() { return Transaction.Current.IsolationLevel; }
    }

    [Fact]
    public void DoWork_CallsMethodByName_AndRethrowsItsExceptionUnwrapped()
    {
        Assert.Equal(5, Worker.DoWork(new Target(), typeof(Target), "Add", 2, 3));
        Assert.Throws<InvalidOperationException>(() => Worker.DoWork(new Target(), typeof(Target), "Fail"));
    }

    [Fact]
    public void DoWork_WithTimeout_GivesResultInTime_OrThrowsTimeout()
    {
        Assert.Equal(10, Worker.DoWork(5000, new Target(), typeof(Target), "Sleep", 10));
        // A 2000 ms sleep against a 50 ms limit must end in a timeout.
        Assert.Throws<TimeoutException>(() => Worker.DoWork(50, new Target(), typeof(Target), "Sleep", 2000));
    }

    [Fact]
    public void DoTransactionalWork_RunsAtReadCommitted_OrKeepsAmbientLevel()
    {
        Assert.Equal(IsolationLevel.ReadCommitted, Worker.DoTransactionalWork(new Target(), typeof(Target), "Isolation"));
        using (new TransactionScope(TransactionScopeOption.Required,
            new TransactionOptions { IsolationLevel = IsolationLevel.Serializable }))
        {
            Assert.Equal(IsolationLevel.Serializable, Worker.DoTransactionalWork(new Target(), typeof(Target), "Isolation"));
        }
    }
}
