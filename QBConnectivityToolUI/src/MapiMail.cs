/*
 * A Simple MAPI message: subject, body, recipients and attached files, handed to the mail client
 * through MAPI32.dll's MAPISendMail, which shows the client's own dialog for the message. The send
 * runs on a thread of its own; _manualResetEvent is set when it returns, and mapiErrorCode then
 * holds MAPI's result (0 for success).
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace QBConnectivityToolUI
{
    public class MapiMail
    {
        /// <summary>
        /// Simple MAPI flag that lets MAPI show its logon dialog when no mail session is open; ORed
        /// with MAPI_DIALOG below, the flags passed are 0x9.
        /// </summary>
        private const int MAPI_LOGON_UI = 0x00000001;
        /// <summary>
        /// Simple MAPI flag that makes the mail client show its compose dialog instead of sending
        /// at once.
        /// </summary>
        private const int MAPI_DIALOG = 0x00000008;
        /// <summary>
        /// Recipient class for a primary ("To") recipient; MapiRecipDesc uses it for every
        /// recipient it builds.
        /// </summary>
        private const int MAPI_TO = 1;

        /// <summary>
        /// Fill Recipients and Files before ShowDialog, because SendMail reads them on the send
        /// thread.
        /// </summary>
        public List<string> Recipients = new List<string>();
        public List<string> Files = new List<string>();
        /// <summary>
        /// Starts unset. ShowDialog resets it and SendMail sets it in its finally block, so it is
        /// set even when MAPISendMail throws.
        /// </summary>
        public ManualResetEvent _manualResetEvent = new ManualResetEvent(false);
        /// <summary>
        /// Read this only after _manualResetEvent is set; until then it holds the previous send's
        /// result.
        /// </summary>
        public int mapiErrorCode = 0;

        private string m_Subject;
        private string m_Body;
        private IntPtr m_ParentHandle;

        /// <summary>
        /// The fields must stay in this order because the sequential layout has to match the native
        /// MapiMessage. Because it is a class, the call passes a pointer to it, and its strings are
        /// marshalled as ANSI char pointers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int ulReserved = 0;
            public string lpszSubject;
            public string lpszNoteText;
            public string lpszMessageType = null;
            public string lpszDateReceived = null;
            public string lpszConversationID = null;
            public int flFlags = 0;
            public IntPtr lpOriginator = IntPtr.Zero;
            public int nRecipCount;
            public IntPtr lpRecips;
            public int nFileCount;
            public IntPtr lpFiles;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiRecipDesc
        {
            public int ulReserved = 0;
            public int ulRecipClass = MAPI_TO;
            public string lpszName;
            public string lpszAddress;
            public int ulEIDSize = 0;
            public IntPtr lpEntryID = IntPtr.Zero;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiFileDesc
        {
            public int ulReserved = 0;
            public int flFlags = 0;
            /// <summary>
            /// -1 in nPosition means the attachment has no set position in the body text.
            /// </summary>
            public int nPosition = -1;
            public string lpszPathName;
            public string lpszFileName = null;
            public IntPtr lpFileType = IntPtr.Zero;
        }

        [DllImport("MAPI32.dll", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr uiParam, MapiMessage message, int flags, int reserved);

        public MapiMail(string subject, string body)
        {
            m_Subject = subject;
            m_Body = body;
        }

        /// <summary>
        /// Starts the send on a thread of its own and returns at once; wait on _manualResetEvent.
        /// </summary>
        public void ShowDialog(IntPtr parentHandle)
        {
            m_ParentHandle = parentHandle;
            // The event is reset before the thread starts, so a waiter cannot see the set left by
            // an earlier send.
            _manualResetEvent.Reset();
            Thread mailThread = new Thread(SendMail);
            // The mail client's dialog runs on this thread, and Windows UI and COM need a
            // single-threaded apartment for that.
            mailThread.SetApartmentState(ApartmentState.STA);
            // As a background thread, a dialog left open does not keep the process alive when the
            // program exits.
            mailThread.IsBackground = true;
            mailThread.Start();
        }

        private void SendMail()
        {
            MapiMessage message = new MapiMessage();
            message.lpszSubject = m_Subject;
            message.lpszNoteText = m_Body;

            // The list holds objects so that ToNativeArray can lay out recipients and files with
            // one routine.
            List<object> recipients = new List<object>();
            foreach (string recipient in Recipients)
            {
                MapiRecipDesc recipDesc = new MapiRecipDesc();
                recipDesc.lpszName = recipient;
                recipDesc.lpszAddress = "SMTP:" + recipient;
                recipients.Add(recipDesc);
            }
            List<object> files = new List<object>();
            foreach (string file in Files)
            {
                MapiFileDesc fileDesc = new MapiFileDesc();
                fileDesc.lpszPathName = file;
                files.Add(fileDesc);
            }

            // With no recipients or files, the count is 0 and the pointer is IntPtr.Zero.
            message.nRecipCount = recipients.Count;
            message.lpRecips = ToNativeArray(recipients, typeof(MapiRecipDesc));
            message.nFileCount = files.Count;
            message.lpFiles = ToNativeArray(files, typeof(MapiFileDesc));
            try
            {
                // With a zero session, MAPISendMail logs on by itself, and the parent handle makes
                // the dialog modal to that window.
                mapiErrorCode = MAPISendMail(IntPtr.Zero, m_ParentHandle, message, MAPI_LOGON_UI | MAPI_DIALOG, 0);
            }
            finally
            {
                // This runs after the call has returned or thrown, since MAPI reads the arrays
                // during the call.
                FreeNativeArray(message.lpRecips, recipients.Count, typeof(MapiRecipDesc));
                FreeNativeArray(message.lpFiles, files.Count, typeof(MapiFileDesc));
                // The event is set last, so a waiter sees the final mapiErrorCode and memory that
                // has already been freed.
                _manualResetEvent.Set();
            }
        }

        private static IntPtr ToNativeArray(List<object> items, Type type)
        {
            // An empty list gives a null pointer, which goes with a count of 0, and
            // FreeNativeArray then skips it.
            if (items.Count == 0)
            {
                return IntPtr.Zero;
            }
            int size = Marshal.SizeOf(type);
            // One block holds the structures back to back. On 64-bit, a MapiRecipDesc is 40 bytes
            // (four bytes of padding come before lpEntryID), so three recipients take 120 bytes
            // and the second starts at offset 40.
            IntPtr array = Marshal.AllocHGlobal(size * items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                // Passing false is right because fresh AllocHGlobal memory holds no earlier
                // structure whose strings would need freeing.
                Marshal.StructureToPtr(items[i], new IntPtr(array.ToInt64() + i * size), false);
            }
            return array;
        }

        private static void FreeNativeArray(IntPtr array, int count, Type type)
        {
            if (array == IntPtr.Zero)
            {
                return;
            }
            // This must use the same type as ToNativeArray so the offsets match.
            int size = Marshal.SizeOf(type);
            for (int i = 0; i < count; i++)
            {
                // DestroyStructure frees the ANSI strings that StructureToPtr allocated, so it has
                // to run before the block itself is freed.
                Marshal.DestroyStructure(new IntPtr(array.ToInt64() + i * size), type);
            }
            Marshal.FreeHGlobal(array);
        }
    }
}
