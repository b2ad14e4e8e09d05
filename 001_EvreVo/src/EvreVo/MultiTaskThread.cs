/*
 * Runs each task in the inherited m_task list in turn, pausing 10 ms after each, until m_bStop is
 * set. A null list stops at once, and an empty list idles 100 ms per pass.
 */
using System;
using WebRequestAPP;
using System.Threading;

namespace EvreVo
{
    public class MultiTaskThread : DorderixThread
    {
        protected override void Run()
        {
            if (null == m_task)
            {
                m_bStop = true;
                return;
            }
            while (!m_bStop)
            {
                foreach (DorderixTask task in m_task)
                {
                    // 执行当前时间线任务 
                    task();
                    // 睡眠一段时间
                    Thread.Sleep(10);
                }

                if (0 == m_task.Count)
                {
                    Thread.Sleep(100);
                }
            }
            // m_bTaskDone is set only here, after the loop ends; the null-list exit above sets
            // m_bStop but leaves m_bTaskDone unchanged.
            m_bStop = true;
            m_bTaskDone = true;
        }
    }
}
