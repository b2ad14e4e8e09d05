using System.Collections.Concurrent;

namespace EvreVo
{
    /// <summary>
    /// Queue of the messages that ParseManager posts after handling a reply.
    /// </summary>
    public class MessageManager
    {
        private static ConcurrentQueue<MSG> m_queMsg = new ConcurrentQueue<MSG>();

        public static void AddMsg(MSG msg)
        {
            m_queMsg.Enqueue(msg);
        }
    }
}
