/*
 * Runs the program's request pipeline on a set of static background loops. Start launches one run
 * of parse, work, status, ping and server loops plus MainThread, each tagged with the run number.
 * Requests from AddRequest flow through m_queCmd to WorkThread, which sends them over HTTP and
 * hands GET_LIST streams to m_listCmd or finished bodies to m_queRet, where Parsethread parses
 * them. Uploads from AddServeceRequest go through m_queServerMsgCmd to WorkServerThread. All six
 * loops here end together once m_bThrForceStop is set, and ForceClear or Dispose must clear
 * m_bMainStart before Start can begin another run.
 */
using System;
using WebRequestAPP;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
namespace EvreVo
{
	public class ThreadManager
	{
		/// <summary>
		/// Empties both command queues, forgets the registered threads, stops the view and base
		/// multi-task threads, and replaces all three multi-task instances with fresh ones; the old
		/// net-manage instance is dropped without a stop call.
		/// </summary>
		public static void ForceClear()
		{
            ThreadManager.ClearCmdQueue();
            // Clearing the dictionaries does not stop the threads in them; their loops end only
            // through m_bThrForceStop or the run check of a later Start.
            ThreadManager.m_threads.Clear();
            ThreadManager.m_MultiTaskThreads.Clear();
            ThreadManager.StopViewThread();
            ThreadManager.m_MultiTaskThread.TaskStop();
            ThreadManager.m_MultiTaskThread = null;
            ThreadManager.m_ViewTaskThread = null;
            ThreadManager.m_NetManageThread = null;
            ThreadManager.m_MultiTaskThread = new MultiTaskThread();
            ThreadManager.m_ViewTaskThread = new MultiTaskThread();
            ThreadManager.m_NetManageThread = new MultiTaskThread();
            ThreadManager.m_bThrForceStop = false;
            ThreadManager.m_bMainStart = false;
            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "## 重启m_bMainStart: " + ThreadManager.m_bMainStart.ToString(), false, "business");
        }

        /// <summary>
        /// Drains m_queCmd and m_queRet without taking their mutexes and calls nothing on the
        /// commands it removes; m_listCmd and the upload queue are left as they are.
        /// </summary>
        public static void ClearCmdQueue()
        {
            WorkCmd o = null;
            while (ThreadManager.m_queCmd.TryDequeue(out o))
            {

            }

            while (ThreadManager.m_queRet.TryDequeue(out o))
            {
            }
        }

        public ThreadManager()
		{
		}
        /// <summary>
        /// Stores the server address and clears the force-stop flag; the result is true in every
        /// case.
        /// </summary>
        public static bool InitThreadManager(string strServerIP, int nServerPort)
		{
            ThreadManager.m_strServerIP = strServerIP;
            ThreadManager.m_nServerPort = nServerPort;
            ThreadManager.m_bThrForceStop = false;
            return true;
		}
        public static void InitThreadManagerIP(string strServerIP, int nServerPort)
		{
            ThreadManager.m_strServerIP = strServerIP;
            ThreadManager.m_nServerPort = nServerPort;
		}
		/// <summary>
		/// The base and view helpers forward to two long-lived MultiTaskThread instances.
		/// ForceClear replaces both, so tasks added before it stay with the replaced instances.
		/// </summary>
		public static void AddBaseTask(DorderixTask task)
		{
            ThreadManager.m_MultiTaskThread.AddTask(task);
		}
		public static void StartBaseThread()
		{
            ThreadManager.m_MultiTaskThread.TaskStart();
		}
		public static void StopBaseThread()
		{
            ThreadManager.m_MultiTaskThread.TaskStop();
		}
		public static void AddViewTask(DorderixTask task)
		{
            ThreadManager.m_ViewTaskThread.AddTask(task);
		}
		public static void StartViewThread()
		{
            ThreadManager.m_ViewTaskThread.TaskStart();
		}
		public static void StopViewThread()
		{
            ThreadManager.m_ViewTaskThread.TaskStop();
		}
		/// <summary>
		/// Does nothing while m_bMainStart is set; only ForceClear and Dispose clear it again.
		/// </summary>
		public static void Start()
		{
			if (!ThreadManager.m_bMainStart)
			{
                // A new run: the threads of an earlier start end even where their stop was cleared,
                // and its MainThread is done with the thread lists before they are filled again.
                int nRun = ++ThreadManager.m_nRun;
                if (ThreadManager.m_ManageThread.IsAlive) ThreadManager.m_ManageThread.Join();
                // Also removes entries added after an earlier MainThread had already ended, so the
                // fixed keys 1 to 3 below can be added without Dictionary.Add throwing on a
                // duplicate key.
                ThreadManager.m_threads.Clear();
				DorderixThread parseThread = new DorderixThread();
				DorderixThread workThread = new DorderixThread();
				DorderixThread sysStatusThread = new DorderixThread();
				DorderixThread pingThread = new DorderixThread();
				DorderixThread workServerThread = new DorderixThread();
				parseThread.AddTask(new DorderixTask(() => ThreadManager.Parsethread(nRun)));
				workThread.AddTask(new DorderixTask(() => ThreadManager.WorkThread(nRun)));
				sysStatusThread.AddTask(new DorderixTask(() => ThreadManager.SysStatusThread(nRun)));
				pingThread.AddTask(new DorderixTask(() => ThreadManager.PingBaiduThread(nRun)));
				workServerThread.AddTask(new DorderixTask(() => ThreadManager.WorkServerThread(nRun)));
				parseThread.TaskStart();
				workThread.TaskStart();
				sysStatusThread.TaskStart();
				pingThread.TaskStart();
				workServerThread.TaskStart();
                // Only the parse, work and status threads are registered. The ping and server
                // threads leave their loops through m_bThrForceStop or a later start.
                ThreadManager.m_threads.Add(1, parseThread);
                ThreadManager.m_threads.Add(2, workThread);
                ThreadManager.m_threads.Add(3, sysStatusThread);
                ThreadManager.m_ManageThread = null;
                ThreadManager.m_ManageThread = new Thread(() => ThreadManager.MainThread(nRun));
                ThreadManager.m_ManageThread.Start();
                ThreadManager.m_bMainStart = true;
			}
		}
        /// <summary>
        /// Registers a new thread under an unused ID. For an ID already in use, the thread is
        /// replaced only when it reports done; otherwise the task is dropped. Nothing is started
        /// here, because StartThread does that, and the result is true in every case.
        /// </summary>
        public static bool AddNewthread(int nThreadID, DorderixTask task)
        {
            // 查询新的ID
            if (!ThreadManager.m_threads.ContainsKey(nThreadID))
            {
                DorderixThread dorderixThread = new DorderixThread();
                dorderixThread.AddTask(task);
                ThreadManager.m_threads.Add(nThreadID, dorderixThread);
            }
            else
            {
                if (ThreadManager.m_threads[nThreadID].TaskDone())
                {
                    ThreadManager.m_threads[nThreadID] = new DorderixThread();
                    ThreadManager.m_threads[nThreadID].AddTask(task);
                }
            }
            return true;
        }
		/// <summary>
		/// Follows the same replace-only-when-done rule as AddNewthread, but for MultiTaskThread. A
		/// new instance gets just this one task, and StartMultiTaskThread is needed to run it.
		/// </summary>
		public static bool AddNewTaskToMThread(int nThreadID, DorderixTask task)
		{
			if (!ThreadManager.m_MultiTaskThreads.ContainsKey(nThreadID))
			{
				MultiTaskThread multiTaskThread = new MultiTaskThread();
				multiTaskThread.AddTask(task);
                ThreadManager.m_MultiTaskThreads.Add(nThreadID, multiTaskThread);
			}
			else
			{
				if (ThreadManager.m_MultiTaskThreads[nThreadID].TaskDone())
				{
                    ThreadManager.m_MultiTaskThreads[nThreadID] = new MultiTaskThread();
                    ThreadManager.m_MultiTaskThreads[nThreadID].AddTask(task);
				}
			}
			return true;
		}
		/// <summary>
		/// Unknown IDs are ignored, and a known thread is started only while TaskIsStop reports it
		/// stopped.
		/// </summary>
		public static void StartMultiTaskThread(int nThreadID)
		{
			if (ThreadManager.m_MultiTaskThreads.ContainsKey(nThreadID) && ThreadManager.m_MultiTaskThreads[nThreadID].TaskIsStop())
			{
                ThreadManager.m_MultiTaskThreads[nThreadID].TaskStart();
			}
		}
		/// <summary>
		/// Stops and unregisters the thread; the result is false whether or not the ID was found.
		/// </summary>
		public static bool CloseThread(int nThreadID)
		{
			if (ThreadManager.m_threads.ContainsKey(nThreadID))
			{
                ThreadManager.m_threads[nThreadID].TaskStop();
                ThreadManager.m_threads.Remove(nThreadID);
			}
			return false;
		}
		/// <summary>
		/// Queues an upload for WorkServerThread under m_MutexServercmdQue; the result is always
		/// true.
		/// </summary>
		public static bool AddServeceRequest(UploadParameterType cmd)
		{
            ThreadManager.m_MutexServercmdQue.WaitOne();
            ThreadManager.m_queServerMsgCmd.Enqueue(cmd);
            ThreadManager.m_MutexServercmdQue.ReleaseMutex();
			return true;
		}
		public void ThreadClear()
		{
		}
		/// <summary>
		/// The ID must already be in m_threads, because the dictionary indexer throws
		/// KeyNotFoundException for an unknown key.
		/// </summary>
		public static void StartThread(int nID)
		{
			if (ThreadManager.m_threads[nID].TaskIsStop())
			{
                ThreadManager.m_threads[nID].TaskStart();
			}
		}
		public static bool AddRequest(WorkCmd cmd)
		{
			// Commands from the file list, public list or path item keep the queue short:
			// everything but the most recently queued command is discarded first, whatever the
			// source of the discarded ones. This branch enqueues without m_MutexcmdQue.
			if (cmd.actionFrom == ACTION_FROM.FROM_FILELIST || cmd.actionFrom == ACTION_FROM.FORM_PUBLICLIST || cmd.actionFrom == ACTION_FROM.FROM_PATHITEM)
			{
				if (ThreadManager.m_queCmd.Count > 1)
				{
					// Example: with 4 commands queued, nDiscard is 3, so the three oldest are
					// dropped and the new command lands behind the one left, giving a count of 2.
					int nDiscard = ThreadManager.m_queCmd.Count - 1;
					for (int i = 0; i < nDiscard; i++)
					{
						WorkCmd workCmd = null;
                        ThreadManager.m_queCmd.TryDequeue(out workCmd);
					}
                    ThreadManager.m_queCmd.Enqueue(cmd);
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "## m_queCmd.Enqueue111111111111111: " + ThreadManager.m_queCmd.Count.ToString(), false, "business");
				}
				else
				{
                    ThreadManager.m_queCmd.Enqueue(cmd);
                    RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "## m_queCmd.Enqueue: " + ThreadManager.m_queCmd.Count.ToString(), false, "business");
				}
			}
			else
			{
                ThreadManager.m_MutexcmdQue.WaitOne();
                ThreadManager.m_queCmd.Enqueue(cmd);
                ThreadManager.m_MutexcmdQue.ReleaseMutex();
			}
			return true;
		}
		public static bool FileUpLoadRequest(int nTaskID, DorderixTask task)
		{
			return ThreadManager.AddNewthread(nTaskID, task);
		}
		/// <summary>
		/// Takes one result off m_queRet, or returns an empty WorkCmd when none is waiting, so
		/// callers never get null. It competes with Parsethread, which drains the same queue.
		/// </summary>
		public static WorkCmd GetRequestRest()
		{
			WorkCmd result;
			if (ThreadManager.m_queRet.Count > 0)
			{
                ThreadManager.m_MutexcmdQueRet.WaitOne();
				WorkCmd workCmd = null;
                ThreadManager.m_queRet.TryDequeue(out workCmd);
                ThreadManager.m_MutexcmdQueRet.ReleaseMutex();
				// Parsethread can empty the queue between the Count check and this dequeue;
				// TryDequeue then leaves workCmd null and a new WorkCmd is returned instead.
				result = workCmd ?? new WorkCmd();
			}
			else
			{
				result = new WorkCmd();
			}
			return result;
		}
		/// <summary>
		/// Stops the loops through ThreadForceStop, clears the server address, and clears
		/// m_bMainStart so that Start can run again. The stop flag stays set until a worker,
		/// ForceClear or InitThreadManager clears it.
		/// </summary>
		public static void Dispose()
		{
            ThreadManager.ThreadForceStop();
            ThreadManager.m_bMainStart = false;
            ThreadManager.m_strServerIP = string.Empty;
            ThreadManager.m_nServerPort = 0;
		}
		/// <summary>
		/// Setting the flag ends MainThread and the parse, work, status, ping and server loops at
		/// their next check. The base and view multi-task threads are stopped directly, while
		/// m_NetManageThread is left running.
		/// </summary>
		public static void ThreadForceStop()
		{
            ThreadManager.m_bThrForceStop = true;
            ThreadManager.m_MultiTaskThread.TaskStop();
            ThreadManager.m_ViewTaskThread.TaskStop();
		}
        /// <summary>
        /// Runs until m_bThrForceStop is set or a later start begins a new run, then stops and
        /// forgets every thread registered in m_threads and m_MultiTaskThreads.
        /// </summary>
        public static void MainThread(int nRun)
        {
            // Checks both exit conditions about every 10 ms.
            while (!ThreadManager.m_bThrForceStop && nRun == ThreadManager.m_nRun)
            {
                ACCOUNT_STATUS account = DataInfoManager.GetAccountStatus();
                if (account == ACCOUNT_STATUS.LOGIN)
                {
                }
                Thread.Sleep(10);
            }
            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "######### MainThread 结束 ########", false, "business");
            if (ThreadManager.m_threads != null)
            {
                foreach (var item in ThreadManager.m_threads)
                {
                    item.Value.TaskStop();
                };
                ThreadManager.m_threads.Clear();
            }

            // Threads created by AddNewTaskToMThread are stopped here too, so they end with the
            // run even though Start never registered them.
            if (ThreadManager.m_MultiTaskThreads != null)
            {
                foreach (var item in ThreadManager.m_MultiTaskThreads)
                {
                    item.Value.TaskStop();
                };
                ThreadManager.m_MultiTaskThreads.Clear();
            }
        }
		/// <summary>
		/// Holds m_MutexcmdQueRet for each whole pass, so WorkThread cannot add to m_listCmd and
		/// GetRequestRest cannot dequeue while it parses. Each pass first parses every finished
		/// result in m_queRet, then reads from each stream entry in m_listCmd, passing 256 to
		/// ReadStream.
		/// </summary>
		private static void Parsethread(int nRun)
		{
            ThreadManager.m_bThrForceStop = false;
            while (!ThreadManager.m_bThrForceStop && nRun == ThreadManager.m_nRun)
			{
                ThreadManager.m_MutexcmdQueRet.WaitOne();
				while (ThreadManager.m_queRet.Count > 0)
				{
					WorkCmd value = null;
                    ThreadManager.m_queRet.TryDequeue(out value);
                    ParseManage.ParseManager.ParseHttpBody(value);      // 从请求队列里面将接到的数据进行解析
				}
                // A stream entry stays in m_listCmd across passes: each read appends the new text
                // to strRet and parses the whole accumulated string again.
                LinkedListNode<WorkCmd> node = ThreadManager.m_listCmd.First;
				while (node != null)
				{
					if (node.Value.IsActive())
					{
						string text = WebRequestAPP.HttpUtility.ReadStream(node.Value.httpStream, 256);
						// An empty read disposes and removes the entry in both branches, whether
						// or not ParseComplete is true; an inactive entry is removed the same way
						// below.
						if (string.IsNullOrEmpty(text) && node.Value.ParseComplete())
						{
							node.Value.Dispose();
                            ThreadManager.m_listCmd.Remove(node.Value);
						}
						else
						{
							if (!string.IsNullOrEmpty(text))
							{
								node.Value.strRet = node.Value.strRet + text;
								ParseManage.ParseManager.ParseHttpBody(node.Value);
							}
							else
							{
								if (string.IsNullOrEmpty(text))
								{
									node.Value.Dispose();
                                    ThreadManager.m_listCmd.Remove(node.Value);
								}
							}
						}
					}
					else
					{
						node.Value.Dispose();
                        ThreadManager.m_listCmd.Remove(node.Value);
					}
					node = node.Next;
				}
                ThreadManager.m_MutexcmdQueRet.ReleaseMutex();
				Thread.Sleep(10);
			}
		}
		/// <summary>
		/// Takes one command per pass from m_queCmd. GET_LIST commands get an open response stream
		/// that goes to m_listCmd for Parsethread to read. All other commands get the whole body in
		/// strRet and go to m_queRet.
		/// </summary>
		private static void WorkThread(int nRun)
		{
            // Each worker clears m_bThrForceStop on entry, so starting any worker cancels a stop
            // requested before it. The workers of an earlier start still end, through m_nRun.
            ThreadManager.m_bThrForceStop = false;
            // m_bWorkThreadRunning lets one loop run at a time: a worker from a new start waits
            // here, polling every 100 ms, until the previous worker clears the flag on exit.
            while (ThreadManager.m_bWorkThreadRunning)
			{
				Thread.Sleep(100);
			}
            ThreadManager.m_bWorkThreadRunning = true;
            while (!ThreadManager.m_bThrForceStop && nRun == ThreadManager.m_nRun)
			{
				if (ThreadManager.m_queCmd.Count > 0)
				{
                    ThreadManager.m_MutexcmdQue.WaitOne();
					WorkCmd workCmd = null; // 一个请求任务
                    ThreadManager.m_queCmd.TryDequeue(out workCmd);
                    ThreadManager.m_MutexcmdQue.ReleaseMutex();
					if (workCmd != null && workCmd.actionType == ACTION_TYPE.GET_LIST)
					{
						if (workCmd.nMethod == ReqType.POST)
						{
							try
							{
                                workCmd.httpStream = WebRequestAPP.HttpUtility.RequestStream("POST", workCmd.strParam, workCmd.strBody, true);
							}
							catch (Exception ex)
							{
                                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "WebException Post: " + ex.Message, false, "business");
							}
						}
						else
						{
							try
							{
                                workCmd.httpStream = WebRequestAPP.HttpUtility.RequestStream("GET", workCmd.strParam, workCmd.strBody, true);
							}
							catch (Exception ex2)
							{
                                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "WebException Get: " + ex2.Message, false, "business");
							}
						}
						// An active stream is passed on at once. A failed one is closed and
						// re-queued, and once nRetry reaches 5 it is passed on even if inactive,
						// so Parsethread disposes it. Attempts run with nRetry 0 through 5, which
						// makes up to six requests.
						if (workCmd.IsActive() || workCmd.nRetry >= 5)
						{
                            ThreadManager.m_MutexcmdQueRet.WaitOne();
							if (ThreadManager.m_listCmd.Count > 0)
							{
                                // Keeps one list-type stream: when both the new command and an
                                // entry come from the default, file list or public list source,
                                // the first such entry is disposed and removed, then the loop
                                // breaks before touching the removed node.
                                for (LinkedListNode<WorkCmd> node = ThreadManager.m_listCmd.First; node != null; node = node.Next)
								{
									if (node.Value.actionFrom == ACTION_FROM.FROM_DEFAULT || node.Value.actionFrom == ACTION_FROM.FROM_FILELIST || node.Value.actionFrom == ACTION_FROM.FORM_PUBLICLIST)
									{
										if (workCmd.actionFrom == ACTION_FROM.FROM_DEFAULT || workCmd.actionFrom == ACTION_FROM.FROM_FILELIST || workCmd.actionFrom == ACTION_FROM.FORM_PUBLICLIST)
										{
                                            node.Value.Dispose();
                                            ThreadManager.m_listCmd.Remove(node.Value);
											break;
										}
									}
								}
							}
                            ThreadManager.m_listCmd.AddLast(workCmd);
                            ThreadManager.m_MutexcmdQueRet.ReleaseMutex();
						}
						else
						{
                            // The failed stream is closed before re-queueing so that the next
                            // attempt opens a new one; the command goes to the back of m_queCmd,
                            // behind anything queued meanwhile.
                            ThreadManager.m_MutexcmdQue.WaitOne();
							if (workCmd.httpStream != null)
							{
								workCmd.httpStream.Close();
							}
                            ThreadManager.m_queCmd.Enqueue(workCmd);
                            ThreadManager.m_MutexcmdQue.ReleaseMutex();
							workCmd.nRetry++;
                            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "nRetry: " + workCmd.strParam, false, "business");
						}
					}
					else if (workCmd != null)
					{
						if (workCmd.nMethod == ReqType.POST)
						{
							try
							{
								workCmd.strRet = WebRequestAPP.HttpUtility.Request("POST", workCmd.strParam, workCmd.strBody, null);
							}
							catch (Exception ex3)
							{
                                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "WebException Post: " + ex3.Message, false, "business");
							}
						}
						else
						{
							try
							{
                                workCmd.strRet = WebRequestAPP.HttpUtility.Request("GET", workCmd.strParam, workCmd.strBody, null);
							}
							catch (Exception ex4)
							{
                                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "WebException Get: " + ex4.Message, false, "business");
							}
						}
						// A strRet still null after the call, for example when the call threw, is
						// retried while nRetry is below 3. Attempts at nRetry 0, 1, 2 and 3 make
						// four in all, after which the command goes to m_queRet with strRet still
						// null.
						if (workCmd.strRet == null && workCmd.nRetry < 3)
						{
                            ThreadManager.m_MutexcmdQue.WaitOne();
                            ThreadManager.m_queCmd.Enqueue(workCmd);
                            ThreadManager.m_MutexcmdQue.ReleaseMutex();
							workCmd.nRetry++;
                            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "nRetry: " + workCmd.strParam, false, "business");
						}
						else
						{
                            ThreadManager.m_MutexcmdQueRet.WaitOne();
                            ThreadManager.m_queRet.Enqueue(workCmd);
                            ThreadManager.m_MutexcmdQueRet.ReleaseMutex();
						}
						Thread.Sleep(10);
					}
				}
				Thread.Sleep(10);
			}
            // Cleared on exit so that the worker of the next start, waiting at the top, can begin.
            ThreadManager.m_bWorkThreadRunning = false;
		}
		/// <summary>
		/// Sets or clears the shared flag that every loop here checks; clearing it does not revive
		/// loops that have already ended.
		/// </summary>
		public static void SetThrForceStop(bool bThrForceStop)
		{
            ThreadManager.m_bThrForceStop = bThrForceStop;
		}
		/// <summary>
		/// Reads the status interval once on entry, so a changed interval applies only from the
		/// next start. Without a MAC it loads one from the ini and retries after 5 s. With a MAC it
		/// polls the system status, also fetches the QR description and storage path in the REG or
		/// FINISHBIND states, and sleeps 100 ms until a QR code exists, then the interval.
		/// </summary>
		private static void SysStatusThread(int nRun)
		{
            ThreadManager.m_bThrForceStop = false;
            int nTimeSpan = DataInfoManager.Getsystimespan();
            while (!ThreadManager.m_bThrForceStop && nRun == ThreadManager.m_nRun)
			{
				AESCode.GetPortFromini();
				if (!string.IsNullOrEmpty(DataInfoManager.GetMAC()))
				{
					WebRequestAPP.HttpUtility.GetSysStatus();
					if (DataInfoManager.m_Regstatus == SYSSTATUS_CODE.OPERATION_REG || DataInfoManager.m_Regstatus == SYSSTATUS_CODE.OPERATION_FINISHBIND)
					{
						WebRequestAPP.HttpUtility.GetQRCodeDesc();
						RequestManager.Getstorpath();
					}
					if (DataInfoManager.GetQRcode() == null)
					{
						Thread.Sleep(100);
					}
					else
					{
						// A stop is noticed only after this sleep, so a long interval delays the
						// exit by up to that many milliseconds.
						Thread.Sleep(nTimeSpan);
					}
				}
				else
				{
					string mac = AESCode.GetStringFromini();
                    DataInfoManager.SetMAC(mac);
					Thread.Sleep(5000);
				}
			}
		}
		/// <summary>
		/// Every 5 s, once a MAC is known, stores the result of GetNetstatus in
		/// DataInfoManager.netstatus; a stop is seen only after the current sleep.
		/// </summary>
		private static void PingBaiduThread(int nRun)
		{
            ThreadManager.m_bThrForceStop = false;
            while (!ThreadManager.m_bThrForceStop && nRun == ThreadManager.m_nRun)
			{
				if (!string.IsNullOrEmpty(DataInfoManager.GetMAC()))
				{
                    DataInfoManager.netstatus = WebRequestAPP.HttpUtility.GetNetstatus();
				}
				Thread.Sleep(5000);
			}
		}
		/// <summary>
		/// Uses the same single-runner guard as WorkThread, through m_bWorkServerThreadRunning.
		/// Each pass takes one upload from m_queServerMsgCmd and sends it with
		/// HttpUploadClient.Execute when it has post parameters.
		/// </summary>
		private static void WorkServerThread(int nRun)
		{
			// Server 线程循环//
            ThreadManager.m_bThrForceStop = false;
            while (ThreadManager.m_bWorkServerThreadRunning)
			{
				Thread.Sleep(100);
			}
            ThreadManager.m_bWorkServerThreadRunning = true;
            while (!ThreadManager.m_bThrForceStop && nRun == ThreadManager.m_nRun)
			{
				if (ThreadManager.m_queServerMsgCmd.Count > 0)
				{
                    ThreadManager.m_MutexServercmdQue.WaitOne();
					UploadParameterType uploadParameterType = null;
                    ThreadManager.m_queServerMsgCmd.TryDequeue(out uploadParameterType);
                    ThreadManager.m_MutexServercmdQue.ReleaseMutex();
					// Only a null result from Execute leads to a retry. Because text starts empty,
					// an upload with no post parameters, or one whose Execute throws, is dropped
					// without parsing.
					string text = "";
                    if (uploadParameterType != null)
                    {
                        if (uploadParameterType.PostParameters.Count > 0)
                        {
                            try
                            {
                                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "发送服务器 " + uploadParameterType.Url.ToString(), false, "business");
                                text = HttpUploadClient.Execute(uploadParameterType);
                                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "服务器返回 " + text, false, "business");
                            }
                            catch (Exception ex3)
                            {
                                RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "WebException Post: " + ex3.Message, false, "business");
                            }
                        }
                        // Retries run while nRetry is below 3, so an upload is sent at most four
                        // times, and each retry goes behind anything queued since.
                        if (text == null && uploadParameterType.nRetry < 3)
                        {
                            ThreadManager.m_MutexServercmdQue.WaitOne();
                            ThreadManager.m_queServerMsgCmd.Enqueue(uploadParameterType);
                            ThreadManager.m_MutexServercmdQue.ReleaseMutex();
                            uploadParameterType.nRetry++;
                            RuntimeLog.WriteLine(RuntimeLog.LogType.Normal, "nRetry: " + text, false, "business");
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(text))
                            {
                                // A non-empty reply is handed to ParseServerinfo.
                                ParseManage.ParseManager.ParseServerinfo(text);
                                if (uploadParameterType.PostParameters.ContainsKey("logType"))
                                {
                                    if (uploadParameterType.PostParameters["logType"] == "feedback")
                                    {
                                    }
                                }
                            }
                        }
                        Thread.Sleep(100);
                    }

				}
				Thread.Sleep(100);
			}
            ThreadManager.m_bWorkServerThreadRunning = false;

            // End of 线程循环// 
		}
        /// <summary>
        /// The server address is set by the two init methods and reset by Dispose.
        /// </summary>
        private static string m_strServerIP = "";
        private static int m_nServerPort = 0;
        /// <summary>
        /// A plain static bool that every loop reads and several threads write, with no lock around
        /// it.
        /// </summary>
        private static bool m_bThrForceStop = false;
        /// <summary>
        /// Counts the starts. A thread gets the run of the start that made it, and leaves its loop
        /// once a later start has begun a new one.
        /// </summary>
        private static int m_nRun = 0;
        /// <summary>
        /// Created but never started, so until the first Start replaces it, its IsAlive is false
        /// and that Start skips the Join.
        /// </summary>
        private static Thread m_ManageThread = new Thread(() => MainThread(0));
        /// <summary>
        /// m_queCmd holds pending requests for WorkThread, and m_queRet holds finished non-stream
        /// results for Parsethread and GetRequestRest.
        /// </summary>
        private static ConcurrentQueue<WorkCmd> m_queCmd = new ConcurrentQueue<WorkCmd>();
        private static ConcurrentQueue<WorkCmd> m_queRet = new ConcurrentQueue<WorkCmd>();
        private static ConcurrentQueue<WorkCmd> m_queServerCmd = new ConcurrentQueue<WorkCmd>();
        private static ConcurrentQueue<WorkCmd> m_queServerRet = new ConcurrentQueue<WorkCmd>();
        /// <summary>
        /// Holds the open response streams that Parsethread reads. Both threads that touch it hold
        /// m_MutexcmdQueRet while doing so.
        /// </summary>
        private static LinkedList<WorkCmd> m_listCmd = new LinkedList<WorkCmd>();
        /// <summary>
        /// Start takes keys 1 to 3, and other IDs come from AddNewthread.
        /// </summary>
        private static Dictionary<int, DorderixThread> m_threads = new Dictionary<int, DorderixThread>();
        private static Dictionary<int, MultiTaskThread> m_MultiTaskThreads = new Dictionary<int, MultiTaskThread>();
        private static MultiTaskThread m_MultiTaskThread = new MultiTaskThread();
        private static MultiTaskThread m_ViewTaskThread = new MultiTaskThread();
        private static MultiTaskThread m_NetManageThread = new MultiTaskThread();
        /// <summary>
        /// m_MutexcmdQueRet guards m_queRet and m_listCmd together. m_MutexcmdQue is taken around
        /// WorkThread's dequeues and most enqueues on m_queCmd, and m_MutexServercmdQue around the
        /// upload queue.
        /// </summary>
        private static Mutex m_MutexcmdQueRet = new Mutex();
        private static Mutex m_MutexcmdQue = new Mutex();
        private static Mutex m_MutexServercmdQue = new Mutex();
        private static Mutex m_MutexServercmdQueRet = new Mutex();
        private static ConcurrentQueue<UploadParameterType> m_queServerMsgCmd = new ConcurrentQueue<UploadParameterType>();
        private static bool m_bMainStart = false;
        private static bool m_bWorkThreadRunning = false;
        private static bool m_bWorkServerThreadRunning = false;

    }

}
