/*
 * Exercises LocalThreadPool with one running slot. The first test adds three tasks and checks that
 * they never overlap, run in the order added, and fall between a PoolActive and a final PoolEmpty
 * event. The second test holds the slot with a caller's token. Unforced tasks must wait and raise
 * PendingOverflow, while a forced task runs at once. Disposing the token lets the waiting tasks
 * run in order.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using AllaRio.Util;
using Xunit;
using static ZalmeRen.Tests.AppModel;

namespace ZalmeRen.Tests
{
    /// <summary>Job 28: LocalThreadPool.</summary>
    public class ThreadPoolTests
    {
        [Fact]
        public void Tasks_run_one_at_a_time_in_order_between_PoolActive_and_PoolEmpty()
        {
            // With (1, 100), the events below show that at most one task runs at a time.
            var pool = new LocalThreadPool(1, 100);
            var events = new List<string>();
            pool.PoolActive += (s, e) => { lock (events) events.Add("active"); };
            pool.PoolEmpty += (s, e) => { lock (events) events.Add("empty"); };
            int running = 0, most = 0;
            for (int i = 0; i < 3; i++)
                pool.AddTask(state =>
                {
                    // most keeps the highest count of tasks running at once. If the pool ever ran
                    // two together, it would reach 2.
                    most = Math.Max(most, Interlocked.Increment(ref running));
                    // The sleep widens each task's run so that any overlap would show in most.
                    Thread.Sleep(30);
                    lock (events) events.Add("task " + state);
                    Interlocked.Decrement(ref running);
                }, i, null);
            // The wait ends only when task 2 has run and "empty" is the last event, so PoolEmpty
            // follows all three tasks.
            Until(() => { lock (events) return events.Contains("task 2") && events[events.Count - 1] == "empty"; }, 5);
            Assert.Equal(1, most);
            Assert.Equal("active", events[0]);
            Assert.Equal(new[] { "task 0", "task 1", "task 2" }, events.FindAll(e => e.StartsWith("task")));
        }

        [Fact]
        public void A_callers_token_holds_the_slot_a_forced_task_skips_it_and_overflow_still_queues()
        {
            // With (1, 1), the token below keeps the only slot busy for as long as it is not
            // disposed.
            var pool = new LocalThreadPool(1, 1);
            var ran = new List<string>();
            int overflows = 0;
            pool.PendingOverflow += (s, e) => overflows++;
            IDisposable token = pool.CreateToken();
            pool.AddTask(s => { lock (ran) ran.Add("held"); }, null, token);
            Until(() => { lock (ran) return ran.Count == 1; }, 5);

            pool.AddTask(s => { lock (ran) ran.Add("queued"); }, null, null);
            pool.AddTask(s => { lock (ran) ran.Add("over"); }, null, null);
            // The fourth argument true forces this task to run even though the token still holds
            // the slot.
            pool.AddTask(s => { lock (ran) ran.Add("forced"); }, null, null, true);
            Until(() => { lock (ran) return ran.Contains("forced"); }, 5);
            // The pause gives "queued" and "over" time to run if the held slot failed to block
            // them; the assertion shows they did not.
            Thread.Sleep(100);
            lock (ran)
                Assert.Equal(new[] { "held", "forced" }, ran);
            // Overflow was raised twice across the three adds made while the slot was held, yet no
            // task was dropped.
            Assert.Equal(2, overflows);

            // Disposing the token frees the slot, and the two waiting tasks then run in the order
            // they were added.
            token.Dispose();
            Until(() => { lock (ran) return ran.Count == 4; }, 5);
            Assert.Equal(new[] { "held", "forced", "queued", "over" }, ran);
        }
    }
}
