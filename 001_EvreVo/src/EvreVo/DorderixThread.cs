/*
 * Runs queued DorderixTask objects on a background thread, one task per start. TaskStart builds a
 * new Thread when none exists or the last one has stopped, and only calls Start while m_bStop is
 * set. Run invokes the first task in the list and then sets both flags, which callers poll through
 * TaskIsStop and TaskDone. Run does not remove that task, so each later start invokes the same
 * first task again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace EvreVo
{
    /*
     * 基于线程而又可以做成队列的形式的Thread类
     * */
    public class DorderixThread
    {
        //线程停止标志
        protected bool m_bStop;
        //任务完成标志，线程运行一次任务（队列）两个标志
        //一个表示线程在运作
        //一个表示在线程在运作当中的任务是否完成
        protected bool m_bTaskDone;
        //内部线程
        protected Thread m_thread;
        //任务队列
        protected List<DorderixTask> m_task;

        /*
         * 构造函数
         * */
        public DorderixThread()
        {
            //线程停止，任务未完成
            m_bStop = true;
            // TaskDone reports false until a Run with a task finishes or TaskStop is called.
            m_bTaskDone = false;
            //开辟任务队列
            m_task = new List<DorderixTask>();
        }

        /*
         * 启动线程
         * 如果线程是新实例或已停止 -重新新建线程
         * 
         * 作用：
         * 正常运行
         * */

        public void TaskStart()
        {
            //如果线程是新实例或已停止
            if (m_thread == null || m_thread.ThreadState == ThreadState.Stopped)
            {
                //新建线程函数的委托指向线程函数
                m_thread = new Thread(Run);
                //线程标记为后台线程
                m_thread.IsBackground = true;
            }
            //如果线程处于停止状态
            if (m_bStop)
            {
                // If TaskStop set m_bStop while the old thread was still running, that same Thread
                // object is reused here and Start throws; the catch logs it.
                try
                {
                    //清除标志位，标记线程正常运行
                    m_bStop = false;
                    // Flags are reset before Start so that this method cannot overwrite the true
                    // values written by a Run that finishes quickly.
                    m_bTaskDone = false;
                    //线程的启动
                    m_thread.Start();
                }
                catch (Exception ex)
                {
                    //捕获异常，输出异常信息
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Exception,
                        "class [" + MethodBase.GetCurrentMethod().DeclaringType.FullName + "] -- Funcation : [" + MethodBase.GetCurrentMethod().Name + " Line:" +
                        (new System.Diagnostics.StackTrace(new System.Diagnostics.StackFrame(true)).GetFrame(0).GetFileLineNumber()) + "] : " + ex.Message,
                        false, "business");
                }
            }
        }

        /*
         * 停止线程
         * */
        public void TaskStop()
        {
            //设置线程控制标志
            //标记线程停止，任务完成
            m_bStop = true;
            // Only flags change; the task already running is not interrupted, and TaskDone now
            // returns true even if no task completed.
            m_bTaskDone = true;
        }

        /* 
         * 获取线程是否停止运行的状态
         * 获取线程控制标志的状态
         * */
        public bool TaskIsStop()
        {
            // True before the first start, after Run ends, or after TaskStop.
            return m_bStop;
        }

        /*
         * 获取任务是否完成的状态
         * */
        public bool TaskDone()
        {
            return m_bTaskDone;
        }

        /*
         * 添加任务队列
         * */
        public void AddTask(DorderixTask task)
        {
            //任务添加到列表里
            m_task.Add(task);
        }

        /*
         * 获取任务列表里的任务数量
         * */
        public int GetTaskCount()
        {
            // Includes tasks already run, since Run leaves them in the list.
            return m_task.Count;
        }

        /* 
         * 线程运行的函数（实例函数）
         * 运行一次执行队列中的第一个任务
         * */
        protected virtual void Run()
        {
            //如果任务列表为空
            if (m_task == null || m_task.Count == 0)
            {
                //线程标记为运行结束
                m_bStop = true;
            }
            else
            {
                //执行第一个任务
                m_task[0].Invoke();

                //标记线程停止，任务完成
                m_bStop = true;
                // Set only after Invoke returns; with an empty list only m_bStop is set, so
                // TaskDone stays false.
                m_bTaskDone = true;
            }
        }
    }
}
