/*
 * Talks to a box through a WebSocket opened at BaseUrl plus Token. Connect opens the socket
 * synchronously and starts a thread that copies each received chunk into a shared concurrent byte
 * queue. Read, Read(count), Queue and Purge consume that queue on the caller's thread, while Write
 * sends straight on the socket. The finished flag links the two sides. Close and Dispose set it to
 * stop the receiver, and a receive error sets it too, which also ends any wait in Read(count).
 */
using Bralera.Hardware.Audiometer;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Reflection;
using log4net;
using System.Net.WebSockets;

namespace BririRio
{
    class RemoteConnection : BelvelixConnection
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        RemoteBelvelixConnector remoteBelvelixConnector;


        ClientWebSocket cws;
        /// <summary>
        /// Per-connection id put before debug messages, so logs from several links can be told
        /// apart.
        /// </summary>
        Guid id = Guid.NewGuid();
        /// <summary>
        /// Filled only by the receive thread and drained by readers; ConcurrentQueue lets both
        /// sides use it without locks.
        /// </summary>
        volatile ConcurrentQueue<Byte> _buffer = new ConcurrentQueue<byte>();
        bool finished =false;

        public RemoteConnection(RemoteBelvelixConnector remoteBelvelixConnector)
        {
            this.remoteBelvelixConnector = remoteBelvelixConnector;
        }

        internal void Connect()
        {
            cws = new ClientWebSocket();
            // The token is appended with no separator, so BaseUrl must end exactly where the token
            // should begin.
            var wsUri = new Uri(remoteBelvelixConnector.BaseUrl + remoteBelvelixConnector.Token);
            // Blocks until the handshake completes; a failure surfaces from Wait as an
            // AggregateException.
            cws.ConnectAsync(wsUri, CancellationToken.None).Wait();
            var t = new Thread(() =>
                {
                    try
                    {
                        finished = false;
                        while (!finished)
                        {


                            {

                                // A new 1024-byte buffer for each receive; a longer message
                                // arrives over several iterations.
                                byte[] data = new byte[1024];

                                // Blocks this thread until data arrives; only the first r.Count
                                // bytes of data are valid.
                                var r = cws.ReceiveAsync(new System.ArraySegment<byte>(data), CancellationToken.None).Result;

                                log.Debug(id.ToString() + "Recieved " + r.Count.ToString() + " bytes");

                                for (int i = 0; i < r.Count; i++)
                                    _buffer.Enqueue(data[i]);

                                log.Debug(id.ToString() + "Buffer size now " + _buffer.Count.ToString() + " bytes");
                            }
                        }
                    }
                    catch(Exception e)
                    {
                        // Any receive error, including the one caused by Close aborting the
                        // socket, ends the loop and releases readers waiting in Read(count).
                        log.Error(e);
                        finished = true;
                    }
                });

            t.Start();
        }

        public override void CheckConnection()
        {

        }

        public override void Close()
        {
            // Stops the receive loop and aborts the socket so a pending receive ends.
            finished = true;
            if (cws != null)
                cws.Abort();
        }

        public override void Dispose()
        {
            finished = true;
            if (cws != null)
                cws.Dispose();
        }

        public override bool IsConnected()
        {
            return true;
        }

        public override bool Open()
        {
            return true;
        }

        public override void Purge()
        {
            while (Queue() > 0)
            {
                Read();
            }
        }

        public override uint Queue()
        {
            uint len = (uint)_buffer.Count;
            log.Debug(id.ToString() + "Buffer count = " + len.ToString() + " bytes");
            return len;
        }

        public override byte[] Read()
        {
            // Sizes the array from Count at this moment, so bytes enqueued during the copy stay
            // for the next call.
            byte[] b = new byte[_buffer.Count];
            for (int i = 0; i < b.Length; i++)
                _buffer.TryDequeue(out b[i]);
            return b;
        }

        public override byte[] Read(uint count)
        {
            byte[] b = new byte[count];
            // Waits for each requested byte, as the local link does, until the link is closed.
            for (int i = 0; i < b.Length; i++)
                while (!_buffer.TryDequeue(out b[i]) && !finished)
                    Thread.Sleep(1);
            return b;
        }

        public override void SetHW(bool a, bool b)
        {
          
        }

        public override void Write(byte[] data)
        {
            // Sends the whole array as one complete binary message and blocks until the send
            // finishes.
            cws.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, CancellationToken.None).Wait();
            
        }
    }
}
