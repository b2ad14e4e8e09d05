using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Xunit;
using static EvreVo.ThreadManager;

namespace EvreVo.Tests
{
    public class TaskThreadTests : IDisposable
    {
        static object Field(string name) => typeof(ThreadManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        public TaskThreadTests()
        {
            Service.StopThreads();
            ThreadManager.ForceClear();
        }

        public void Dispose()
        {
            Service.StopThreads();
            RequestManager.RequestInit();
        }

        static bool WaitFor(Func<bool> done) => SpinWait.SpinUntil(done, 5000);

        // Count read 100 ms after the call, then checked to stay put for 300 ms more.
        static int Settled(Func<int> count)
        {
            Thread.Sleep(100);
            int n = count();
            Thread.Sleep(300);
            Assert.Equal(n, count());
            return n;
        }

        [Fact]
        public void BaseAndViewThreadsRepeatTheirTasksUntilStopped()
        {
            int nBase = 0, nView = 0;
            AddBaseTask(() => Interlocked.Increment(ref nBase));
            AddViewTask(() => Interlocked.Increment(ref nView));
            StartBaseThread();
            Assert.True(WaitFor(() => nBase >= 3));
            Assert.Equal(0, nView);
            StartViewThread();
            Assert.True(WaitFor(() => nView >= 3));
            StopBaseThread();
            Settled(() => nBase);
            StopViewThread();
            Settled(() => nView);
        }

        [Fact]
        public void MultiTaskThreadRepeatsFirstTaskOnly()
        {
            int a = 0, b = 0;
            var threads = (Dictionary<int, MultiTaskThread>)Field("m_MultiTaskThreads");
            try
            {
                AddNewTaskToMThread(1001, () => Interlocked.Increment(ref a));
                AddNewTaskToMThread(1001, () => Interlocked.Increment(ref b));
                StartMultiTaskThread(1099);
                StartMultiTaskThread(1001);
                Assert.True(WaitFor(() => a >= 3));
                Assert.Equal(0, b);
            }
            finally
            {
                threads[1001].TaskStop();
                threads.Remove(1001);
            }
        }

        [Fact]
        public void NewThreadRunsOnceAndIsReplacedOnlyWhenDone()
        {
            int a = 0, b = 0;
            var gate = new ManualResetEventSlim();
            AddNewthread(1002, () => { Interlocked.Increment(ref a); gate.Wait(5000); });
            StartThread(1002);
            Assert.True(WaitFor(() => a == 1));
            AddNewthread(1002, () => Interlocked.Increment(ref b));
            gate.Set();
            Assert.Equal(1, Settled(() => a));
            StartThread(1002);
            Assert.Equal(2, Settled(() => a));
            Assert.Equal(0, b);

            AddNewthread(1002, () => Interlocked.Increment(ref b));
            StartThread(1002);
            Assert.Equal(1, Settled(() => b));
            Assert.Equal(2, a);

            Assert.False(CloseThread(1002));
            Assert.Throws<KeyNotFoundException>(() => StartThread(1002));
        }

        // A start right after Dispose or ForceClear ends the earlier run's threads first.
        [Fact]
        public void StartEndsTheEarlierRun()
        {
            RequestManager.RequestInit();
            ThreadManager.Start();
            Thread first = (Thread)Field("m_ManageThread");
            ThreadManager.Dispose();
            RequestManager.RequestInit();
            ThreadManager.Start();
            Assert.False(first.IsAlive);
            Thread second = (Thread)Field("m_ManageThread");
            ThreadManager.ForceClear();
            ThreadManager.Start();
            Assert.False(second.IsAlive);
            Assert.True(((Thread)Field("m_ManageThread")).IsAlive);
        }

        [Fact]
        public void ForceClearDropsTasksAndDisposeClearsServer()
        {
            int n = 0;
            AddBaseTask(() => Interlocked.Increment(ref n));
            AddViewTask(() => Interlocked.Increment(ref n));
            AddNewthread(1004, () => Interlocked.Increment(ref n));
            ForceClear();
            StartBaseThread();
            StartViewThread();
            Assert.Equal(0, Settled(() => n));
            Assert.Throws<KeyNotFoundException>(() => StartThread(1004));

            InitThreadManagerIP("127.0.0.1", 20443);
            ThreadManager.Dispose();
            Assert.Equal("", Field("m_strServerIP"));
            Assert.Equal(0, Field("m_nServerPort"));
        }
    }
}
