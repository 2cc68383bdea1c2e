/*
 * Keeps a TCP client connected to a server on the local machine and turns its byte stream into
 * discrete text messages. Process is the per-tick entry point: while the link is down it retries
 * at most once every four seconds, then reads all received bytes from the socket accepted by the
 * test listener and from the client, and splits the buffered text into messages framed by <$Begin>
 * and <$End>. Complete client messages wait in ClientMessages until ReadMessage takes them, oldest
 * first, and partial text stays buffered for the next Process. Each step reports its status to a
 * UI Text object.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;

namespace Booster
{
    public class BoosterConnection
    {
        protected TcpClient TcpClient = new TcpClient();
        protected TcpListener TcpListener;
        /// <summary>
        /// Socket accepted from TcpListener; it only exists after OpenTestConnection has started
        /// the listener.
        /// </summary>
        protected TcpClient TcpServer;
        /// <summary>
        /// Markers wrapped around every sent message and searched for in received text.
        /// </summary>
        protected const string BeginString = "<$Begin>";
        protected const string EndString = "<$End>";
        protected List<string> ServerMessages = new List<string>();
        protected List<string> ClientMessages = new List<string>();
        /// <summary>
        /// Received text not yet framed into a complete message, carried across Process calls so a
        /// message split between reads is still found.
        /// </summary>
        protected string ServerMessage = string.Empty;
        protected string ClientMessage = string.Empty;
        /// <summary>
        /// Counts messages taken by ReadMessage; while it is 0 the status text also reports stream
        /// reading and data processing.
        /// </summary>
        protected int MessageCounter = 0;
        protected int AttemptCounter = 0;
        protected bool IsConnected = false;
        /// <summary>
        /// Time of the last connection attempt; MinValue makes the first Process call attempt a
        /// connection at once.
        /// </summary>
        protected DateTime ConnectTime = DateTime.MinValue;

        // Settings for connection to a locally running server.
        protected IPAddress LocalAddress = IPAddress.Parse("127.0.0.1");
        protected int LocalPort = 8888;

        public bool IsConnection
        {
            get
            {
                // A server that has closed its end leaves the socket readable with nothing to read.
                return TcpClient.Connected && !(TcpClient.Client.Poll(0, SelectMode.SelectRead) && TcpClient.Available == 0);
            }
        }

        public bool IsMessage
        {
            get
            {
                return ClientMessages.Count > 0;
            }
        }

        public bool OpenMemoryMappedFile()
        {
            return false;
        }

        /// <summary>
        /// Starts a listener on the local port and connects the client to it, so data the client
        /// sends is accepted by ProcessListener and framed into ServerMessages. Any exception, such
        /// as the port already being in use, returns false.
        /// </summary>
        public bool OpenTestConnection()
        {
            try
            {
                TcpListener = new TcpListener(LocalAddress, LocalPort);
                if (TcpListener != null)
                {
                    TcpListener.Start();
                    ConnectTime = DateTime.Now;
                    TcpClient.Connect(LocalAddress, LocalPort);
                    if (TcpClient.Connected)
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public bool OpenConnection()
        {
            AttemptCounter++;

            SetConnectionText("Attempting Connection " + AttemptCounter + " Time(s)");

            try
            {
                ConnectTime = DateTime.Now;
                // A client that has failed or lost a connection cannot connect again, so each attempt
                // takes a new one.
                TcpClient.Close();
                TcpClient = new TcpClient();
                TcpClient.Connect(LocalAddress, LocalPort);

                if (TcpClient.Connected)
                {
                    SetConnectionText("Connected Successfully");
                    AttemptCounter = 0;
                    IsConnected = true;
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public void CloseConnection()
        {
            if (TcpClient.Connected)
            {
                TcpClient.Close();
            }
            if (TcpServer != null)
            {
                TcpServer.Close();
                TcpServer = null;
            }
            if (TcpListener != null)
            {
                TcpListener.Stop();
            }

            SetConnectionText("Connection Closed");

        }

        public void Process()
        {
            if (!IsConnection)
            {
                if (IsConnected)
                {
                    SetConnectionText("Lost Connection");
                    IsConnected = false;
                }

                // ConnectTime is set at every attempt, so failed attempts are spaced at least four
                // seconds apart; between them Process still reads and frames buffered data.
                if ((DateTime.Now - ConnectTime).TotalSeconds >= 4)
                {
                    if (!OpenConnection())
                    {
                        return;
                    }
                }
            }

            // Reading before framing lets bytes received this tick become messages in the same
            // call.
            ProcessAvailableData();
            ProcessClientMessage();
            ProcessServerMessage();
        }

        public void SendMessage(string message)
        {
            // While the link is down the message is dropped, not queued.
            if (!IsConnection)
            {
                return;
            }

            // Example: "hi" goes out as <$Begin>hi<$End>, 16 ASCII bytes.
            string wrappedMessage = BeginString + message + EndString;

            byte[] messageData = System.Text.Encoding.ASCII.GetBytes(wrappedMessage);
            NetworkStream stream = TcpClient.GetStream();
            stream.Write(messageData, 0, messageData.Length);
        }

        public bool ReadMessage(out string message)
        {
            message = string.Empty;

            if (!IsMessage)
            {
                return false;
            }

            message = ClientMessages[0];
            ClientMessages.RemoveAt(0);
            MessageCounter++;
            SetConnectionText("Reading Message " + MessageCounter);
            return true;
        }

        // Utilities

        protected void SetConnectionText(string text)
        {
            Text ConnectText = GameObject.Find("Canvas/ConnectText").GetComponent<Text>();

            if (ConnectText != null)
            {
                ConnectText.text = text;
            }
        }

        protected void ProcessClientMessage()
        {
            ClientMessage = ProcessMessage(ClientMessage, ClientMessages);
        }

        protected void ProcessServerMessage()
        {
            ServerMessage = ProcessMessage(ServerMessage, ServerMessages);
        }

        protected string ProcessMessage(string message, List<string> messages)
        {
            // Example: "xx<$Begin>abc<$End>yy<$Begin>de" has begin 2 and end 13, yields "abc" and
            // leaves "yy<$Begin>de"; the next pass finds no end marker and breaks, so that
            // remainder is returned to wait for more data.
            while (message.Length > 0)
            {
                if (MessageCounter == 0)
                {
                    SetConnectionText("Processing Data");
                }

                int beginIndex = message.IndexOf(BeginString);
                int endIndex = message.IndexOf(EndString);

                // Text missing either marker is kept whole, since later data may complete it.
                if (beginIndex >= 0 && endIndex >= 0)
                {
                    if (endIndex > beginIndex)
                    {
                        int startIndex = beginIndex + BeginString.Length;
                        string wellFormedMessage = message.Substring(startIndex, endIndex - startIndex);
                        // Cutting at the begin marker discards stray text between messages.
                        message = message.Substring(beginIndex);

                        // An empty pair <$Begin><$End> is consumed but queues nothing.
                        if (wellFormedMessage.Length > 0)
                        {
                            messages.Add(wellFormedMessage);
                        }

                        endIndex = message.IndexOf(EndString);
                        message = message.Substring(endIndex + EndString.Length);
                    }
                    else
                    {
                        // An end marker before any begin marker has no start, so text through it
                        // is discarded: "c<$End><$Begin>d<$End>" continues as "<$Begin>d<$End>".
                        message = message.Substring(endIndex + EndString.Length);
                    }
                }
                else
                {
                    break;
                }
            }

            return message;
        }

        protected void ProcessAvailableData()
        {
            ProcessListener();
            ProcessClient();
        }

        protected void ProcessListener()
        {
            try
            {
                // At most one pending connection is accepted; later ones stay pending while
                // TcpServer is set.
                if (TcpServer == null && TcpListener != null && TcpListener.Pending())
                {
                    TcpServer = TcpListener.AcceptTcpClient();
                }
                if (TcpServer == null)
                {
                    return;
                }
                if (TcpServer.Available == 0)
                {
                    return;
                }

                ProcessServer(TcpServer);
            }
            catch (Exception)
            {
            }
        }

        protected void ProcessClient()
        {
            // Available counts bytes already received, so this check does not block.
            if (TcpClient.Available == 0)
            {
                return;
            }

            ClientMessage += ReadClientData(TcpClient);
        }

        protected void ProcessServer(TcpClient client)
        {
            ServerMessage += ReadClientData(client);
        }

        protected string ReadClientData(TcpClient client)
        {
            // Reads at most 4096 bytes per pass until no received bytes remain.
            byte[] bytes = new byte[4096];
            string clientData = string.Empty;

            if (MessageCounter == 0 && client.Available > 0)
            {
                SetConnectionText("Reading Stream");
            }

            while (client.Available > 0)
            {
                NetworkStream stream = client.GetStream();
                int numBytes = stream.Read(bytes, 0, bytes.Length);
                // ASCII uses one byte per character, so chunk boundaries never split a character;
                // bytes above 127 decode as '?'.
                string data = System.Text.Encoding.ASCII.GetString(bytes, 0, numBytes);
                clientData += data;
            }

            return clientData;
        }
    }
}
