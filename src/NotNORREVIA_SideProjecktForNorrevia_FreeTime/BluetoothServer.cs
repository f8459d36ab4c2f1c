using System;
using System.IO;
using System.Text;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;

namespace NotNORREVIA_SideProjecktForNorrevia_FreeTime
{
    /// <summary>
    /// RFCOMM server for the remote on the serial-port service. Messages are UTF-8 text, one a
    /// line, in both directions. Init blocks its thread and serves one client after another.
    /// </summary>
    public class BluetoothServer
    {
        public event Action ClientConnected;
        public event Action<string> MessageReceived;
        public event Action<string> ErrorOccurred;

        private static readonly Encoding utf8 = new UTF8Encoding(false);
        private readonly object sendLock = new object();
        private StreamWriter writer;

        /// <summary>
        /// Any failure is reported through ErrorOccurred, never thrown: a lost link ends that
        /// client only, while a failing radio ends Init.
        /// </summary>
        public void Init()
        {
            try
            {
                var listener = new BluetoothListener(BluetoothService.SerialPort);
                listener.Start();
                while (true)
                {
                    using (BluetoothClient client = listener.AcceptBluetoothClient())
                    using (Stream stream = client.GetStream())
                    {
                        lock (sendLock)
                            writer = new StreamWriter(stream, utf8) { AutoFlush = true };
                        ClientConnected?.Invoke();
                        try
                        {
                            var reader = new StreamReader(stream, utf8);
                            string line;
                            while ((line = reader.ReadLine()) != null)
                            {
                                if (line.Trim().Length > 0)
                                    MessageReceived?.Invoke(line);
                            }
                        }
                        catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
                        {
                            ErrorOccurred?.Invoke(ex.Message);
                        }
                        finally
                        {
                            lock (sendLock)
                                writer = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorOccurred?.Invoke(ex.Message);
            }
        }

        /// <summary>
        /// Writes the message as one line to the connected client; with no client it does nothing.
        /// </summary>
        public void SendMessage(string message)
        {
            try
            {
                lock (sendLock)
                    writer?.Write(message + "\n");
            }
            catch (Exception ex)
            {
                ErrorOccurred?.Invoke(ex.Message);
            }
        }
    }
}
