/*
 * Talks to a reader over a serial port. The constructors open the port with 1 s timeouts, allocate
 * packet buffers and start a background thread running Receive. The public commands use the port
 * synchronously: each waits for pending output to drain, writes a request and, except
 * SendATDisconnect, reads the reply within a timeout and returns null or false on an exception or
 * a bad reply. ReadRecord and Erase use binary frames (0x02, command, payload, XOR byte, 0x03),
 * and the Send* methods use AT text. Each command first clears recflag, which gates Receive's
 * reads, and Dispose or Close closes the port and aborts the thread.
 */
using System;
using System.IO.Ports;
using System.IO;
using System.Threading;

namespace System.Albevel
{
    public class Serialreader : IDisposable
    {
        /// <summary>
        /// Size of Receive's ring buffer; its read and write offsets wrap modulo this value.
        /// </summary>
        private const int READ_BUFFER_SIZE = 256;
        private const int MAX_DATA_LENGTH = 249;
        private const int MAX_RESPONSE_TIME = 500;
        const int LINE_LENGTH = 0x10;
        const int MAX_PACKET_LENGTH = 255;//表示一包数据最大为255个bytes
        const byte NORMAL_RESPONSE = 64;
        const byte NORMAL_REPORT = 128;
        const byte ERROR_RESPONSE = 192;
        const byte KEY_ACTIVITY_REPORT = 128;
        const byte FAN_SPEED_REPORT = 129;
        const byte TEMPERATURE_SENSOR_REPORT = 130;
        private byte[] packetRcvBuffer;
        private byte[] packetXMitBuffer;
        /// <summary>
        /// Set by Receive when a port read times out; nothing in this class sets it back to false.
        /// </summary>
        private bool _timedOut;
        private Thread receiveThread;

        // Either we are sending a command and waiting for a response, or
        // receiving a report from the reader

        ReaderPacket responsePacket;
        private bool readthreadstart;
        object responseSignal;
        string receivethreadreset;

        private bool disposed;

        /// <summary>
        /// Receive reads from the port only while this is true; each command method sets it false
        /// before using the port itself, so the two do not both consume reply bytes.
        /// </summary>
        private bool recflag; //接收数据标志
        private SerialPort com;
        /// <summary>
        /// If Open throws, construction fails before the receive thread is started.
        /// </summary>
        public Serialreader()
        {
            com = new SerialPort();
            com.ReadTimeout = 1000;
            com.WriteTimeout = 1000;
            com.Open();
            packetRcvBuffer = new byte[MAX_PACKET_LENGTH];
            packetXMitBuffer = new byte[MAX_PACKET_LENGTH];
            responseSignal = new object();
            receivethreadreset = "igore";
            receiveThread = new Thread(Receive);
            receiveThread.Start();
        }
        /// <summary>
        /// Same setup as the parameterless constructor, but on the named port at the given baud
        /// rate.
        /// </summary>
        public Serialreader(string portstr,int baudrate)
        {
            com = new SerialPort(portstr, baudrate);
            com.ReadTimeout = 1000;
            com.WriteTimeout = 1000;            
            com.Open();
            packetRcvBuffer = new byte[MAX_PACKET_LENGTH];
            packetXMitBuffer = new byte[MAX_PACKET_LENGTH];
            responseSignal = new object();
            receivethreadreset = "igore";
            receiveThread = new Thread(Receive);
            receiveThread.Start();
        }

        /// <summary>
        /// 获取串口号硬件
        /// </summary>
        public static void ComScan(System.Windows.Forms.ComboBox comboBox_port)
        {
            string[] ports = SerialPort.GetPortNames();//获取有效的串口名
            comboBox_port.Items.Clear();
            foreach (string s in ports)//串口名装进comboBox_port
            {
                comboBox_port.Items.Add(s);
            }
            // With no ports found the list stays empty and nothing is selected.
            if (comboBox_port.Items.Count > 0)
            {
                comboBox_port.SelectedIndex = 0;//初始显示值为串口1
            }
        }

        

        public bool TimedOut
        {
            get
            {
                return _timedOut;
            }
            set
            {
                _timedOut = value;
            }
        }

        /// <summary>
        /// Truncates s to length characters or pads it with trailing spaces; e.g. ("ab", 4) gives
        /// "ab  " and ("abcdef", 3) gives "abc".
        /// </summary>
        private string CreateStringOfLength(string s, int length)
        {
            if (length < s.Length)
            {
                s = s.Substring(0, length);
            }
            else if (length > s.Length)
            {
                s += new string(' ', length - s.Length);
            }
            return s;
        }

        /// <summary>
        /// Returns bArray itself when it already has the requested length; otherwise returns a new
        /// array holding the first min(old, new) bytes, with any extra bytes left 0.
        /// </summary>
        private byte[] CreateByteArrayOfLength(byte[] bArray, int length)
        {
            if (length != bArray.Length)
            {
                int tocopy;
                if (bArray.Length > length)
                    tocopy = length;
                else
                    tocopy = bArray.Length;
                byte[] newByteArray = new byte[length];
                Array.Copy(bArray, newByteArray, tocopy);
                bArray = newByteArray;
            }
            return bArray;
        }

        
        /// <summary>
        /// Requests the record at a 3-byte address and returns its 8-byte payload. It returns null
        /// on a write or read error (including a 1 s read timeout), a bad frame or a wrong
        /// checksum. address needs at least 3 elements.
        /// </summary>
        public byte[] ReadRecord(byte[] address)
        {
            byte[] readcmd = new byte[7];
            byte[] returnb = new byte[11];
            int i=0;
            recflag = false;         
            /*****COMM 数据*************/
            readcmd[0] = 0x02;
            readcmd[1] = 0x01;
            readcmd[2] = address[0];
            readcmd[3] = address[1];
            readcmd[4] = address[2];
            // The request checksum XORs the command and the address bytes; e.g. command 0x01 with
            // address 00 00 05 gives 0x04.
            readcmd[5] = (byte)(readcmd[1] ^ readcmd[2] ^ readcmd[3] ^ readcmd[4]);
            readcmd[6] = 0x03;
            /****************************************/
            com.ReadTimeout = 1000;
            try
            {
                // Waits until earlier output has left the port before sending, so commands do not
                // overlap on the line.
                while (com.BytesToWrite > 0)
                {
                    Thread.Sleep(50);
                }
                // Drops stale input so the reply is parsed from fresh bytes.
                com.DiscardInBuffer();
                com.Write(readcmd,0,readcmd.Length);
            }
            catch (Exception)
            {
                return null;
            }
            try
            {
                // Bytes overwrite index 0 until a 0x02 lands there, so anything before the start
                // byte is skipped; after that the next 10 bytes fill indexes 1..10.
                do
                {
                    returnb[i] = (byte)com.ReadByte();
                    if (returnb[0] == 0x02)
                    { 
                        i++; 
                    }
                }while(i<11);
            }
            catch (Exception)
            {
                return null;
            }
            if (i == 11)
            {
                // Expected reply: 0x02, 8 payload bytes, the XOR of those 8 bytes, then 0x03.
                if (returnb[0] != 0x02 || returnb[10] != 0x03)
                {
                    return null;
                }
                byte xor = 0;
                for (int j = 0; j < 8; j++)
                {
                    xor ^= returnb[1 + j];
                }
                if (xor != returnb[9])
                {
                    return null;
                }
                byte[] parse=new byte[8];
                Array.Copy(returnb,1,parse,0,8);
                return parse;
            }
            return null;
        }
        /// <summary>
        /// Sends the fixed erase frame (command 0x10, zero address, checksum 0x10) and expects the
        /// 4-byte acknowledgement 02 00 00 03; anything else, or an exception, gives false.
        /// </summary>
        public bool Erase()
        {
            byte[] erasecmd = new byte[] {0x02,0x10,0x00,0x00,0x00,0x10,0x03};
            byte[] returnb = new byte[10];
            
            recflag = false;
            // Each ReadByte below may wait up to 35 s, and the timeout stays at that value until
            // another method such as ReadRecord sets it again.
            com.ReadTimeout = 35000;
            try
            {
                while(com.BytesToWrite > 0)
                {
                    Thread.Sleep(50);
                }
                com.Write(erasecmd, 0, erasecmd.Length);
            }
            catch (Exception)
            {
                return false;
            }

            try
            {
                for (int i = 0; i < 4; i++)
                {
                    returnb[i] = (byte)com.ReadByte();
                }
            }
            catch (Exception)
            {
                return false;
            }
            if (returnb[0] == 0x02 && returnb[1] == 0x00 && returnb[2] == 0x00 && returnb[3] == 0x03)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Background loop that, while recflag is set, reads into a 256-byte ring buffer and splits
        /// the stream into packets. A packet's length is the byte at offset 3 plus 6. start marks
        /// the first unconsumed byte, bytesRead counts buffered bytes, and totalBytes is where the
        /// next read writes. A complete packet is dropped from the buffer by moving start past it.
        /// </summary>
        private void Receive()
        {
            try
            {
                int packetLength = -1;
                int start=0;
                int bytesRead=0;
                int totalBytes=0;
                bool pending = false;
                byte[] readBuffer = new byte[READ_BUFFER_SIZE];

                int maxToRead = readBuffer.Length;
                
                while (true)
                {

                    if (recflag)
                    {
                        // Reads when a packet is still incomplete or when too few bytes are
                        // buffered to know its length.
                        if (pending || 3 >= bytesRead)
                        {
                            try
                            {
                                bytesRead += com.Read(readBuffer, totalBytes, maxToRead);
                                totalBytes = start+bytesRead;
                            }
                            catch (TimeoutException)
                            {
                                // A timeout is only recorded; the loop goes on with what is
                                // already buffered.
                                _timedOut = true;
                            }
                        }
                        if (3 < bytesRead)
                        {
                            if (!pending)
                            {
                                // Length byte at offset 3 plus 6 framing bytes; e.g. a value of 5
                                // means an 11-byte packet.
                                packetLength = readBuffer[(3 + start) % readBuffer.Length] + 6;
                                pending = true;
                            }
                            if (bytesRead >= packetLength)
                            {
                                pending = false;
                                // An exact fit empties the buffer. Otherwise start moves past the
                                // packet and the surplus becomes the start of the next one; e.g.
                                // 14 buffered bytes with an 11-byte packet leave 3.
                                if (bytesRead == packetLength)
                                {
                                    bytesRead = 0;
                                    totalBytes = start;
                                }
                                else
                                {
                                    start += packetLength;
                                    start %= readBuffer.Length;
                                    bytesRead -= packetLength;
                                    totalBytes = start + bytesRead;
                                }
                            }
                        }
                        totalBytes %= readBuffer.Length;
                        // When the write position has wrapped behind start, reads stop one byte
                        // short of start so unconsumed data is not overwritten; otherwise they may
                        // run to the end of the array.
                        maxToRead = totalBytes < start ? start - totalBytes - 1 : readBuffer.Length - totalBytes;
                    }
                    
                }
            }
            catch (IOException)
            {
                // A port I/O error ends this thread.
                Thread.CurrentThread.Abort();
            }
            catch (ObjectDisposedException)
            {
                // Raised once the port has been closed; the thread exits and clears its own
                // reference.
                if (receiveThread != null)
                {
                    receiveThread = null;
                }
            }
        }
        /// <summary>
        /// Stores a packet and wakes one thread waiting on responseSignal; Pulse must be called
        /// while holding that lock, so both steps sit inside it.
        /// </summary>
        private void AddResponsePacket(ReaderPacket packet)
        {
            lock (responseSignal)
            {
                responsePacket = packet;
                // Notify any waiting threads that a response has been received
                Monitor.Pulse(responseSignal);
            }
        }

        /// <summary>
        /// Sends "AT" and returns true only if "OK" arrives within 1 s; ReadTo consumes the input
        /// up to and including it.
        /// </summary>
        public bool SendATEnable()
        {
            recflag = false;
            try
            {
                while (com.BytesToWrite > 0)
                {
                    Thread.Sleep(50);
                }
                com.Write("AT");
            }
            catch (Exception)
            {
                return false;
            }
            try
            {
                com.ReadTimeout = 1000;
                com.ReadTo("OK");
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Sends "AT" without reading any reply; write errors are ignored.
        /// </summary>
        public void SendATDisconnect()
        {
            recflag = false;
            try
            {
                while (com.BytesToWrite > 0)
                {
                    Thread.Sleep(50);
                }
                com.Write("AT");                
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Asks for a device scan, allowing 10 s for each of the "OK+DISCS" and "OK+DISCE" markers.
        /// The text between them is split on "OK+DISC:", so "OK+DISC:A1OK+DISC:B2" yields {"A1",
        /// "B2"}. It returns null on an error, a timeout or no entries.
        /// </summary>
        public string[] SendATDiscover()
        {
            string rcv="";
            recflag = false;
            try
            {
                while (com.BytesToWrite > 0)
                {
                    Thread.Sleep(50);
                }
                com.Write("AT+DISC?");
            }
            catch (Exception)
            {
                return null;
            }
            try
            {
                com.ReadTimeout = 10000;
                rcv = com.ReadTo("OK+DISCS");
                rcv = com.ReadTo("OK+DISCE");
            }
            catch (Exception)
            {
                return null;
            }
            string[] splitstr = new string[] {"OK+DISC:"};
            string[] rcvdevice=rcv.Split(splitstr,StringSplitOptions.RemoveEmptyEntries);
            if (rcvdevice != null && rcvdevice.Length > 0)
            {
                return rcvdevice;
            }
            return null;
        }
        /// <summary>
        /// Connects to a device by number; e.g. index 2 sends "AT+CONN2" and needs "OK+CONN2" back
        /// within 1 s.
        /// </summary>
        public bool SendATConnect(int index)
        {
            recflag = false;
            try
            {
                while (com.BytesToWrite > 0)
                {
                    Thread.Sleep(50);
                }
                com.Write("AT+CONN" + index.ToString());
            }
            catch (Exception)
            {
                return false;
            }
            try
            {
                com.ReadTimeout = 1000;
                com.ReadTo("OK+CONN" + index.ToString());
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// False when there is no port object; otherwise reports the port's own state.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                if (com == null)
                {
                    return false;
                }
                return com.IsOpen;
            }
        }
        /// <summary>
        /// Aborts the receive thread if a reference to it is still held; Receive clears that
        /// reference itself after an ObjectDisposedException.
        /// </summary>
        private void CloseThreads()
        {
            if (receiveThread != null)
            {
                receiveThread.Abort();
            }
        }
        /// <summary>
        /// Close and Dispose do the same work; after the first call the disposed flag makes further
        /// calls do nothing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        public void Close()
        {
            Dispose(true);
        }
        // Free up the threads and serial port.  This method
        // can be called anytime to close the connection with the reader.
        private void Dispose(bool disposing)
        {
            // The receive thread is stopped even when the port is no longer open, so that it
            // does not keep the process alive.
            if (!disposed)
            {
                if (disposing && com != null && com.IsOpen)
                {
                    com.Close();
                }
                CloseThreads();
                disposed = true;
            }
        }
    }
	
	/// <summary>
	/// Holds one command frame: header 0x02, a command byte, data bytes, an XOR checksum and end
	/// byte 0x03. The checksum is computed once, in the constructor.
	/// </summary>
	public class ReaderPacket 
	{
		
		private const byte PACKETHEADER = 0x02;
		private const byte PACKETENDER = 0x03;
		private byte cmd;
		private byte[] data;
		private byte xor;
		private byte Header;
		private byte Ender;
		public ReaderPacket(byte cmd, byte[] data)
		{
			this.cmd = cmd;
			this.data = data;
			this.Header = PACKETHEADER;
			this.Ender = PACKETENDER;
			xor = Calculate_Packet_xor(this.cmd, this.data);
		}
		
		/// <summary>
		/// XOR of the command and every data byte; with null data it is just cmd. E.g. cmd 0x01
		/// with data {0x00, 0x00, 0x05} gives 0x04, the same rule ReadRecord uses for its request.
		/// </summary>
		public static byte Calculate_Packet_xor(byte cmd1, byte[] data1)
		{
			byte xor1 = cmd1;
			if (data1 != null)
			{
				for (int i = 0; i < data1.Length; i++)
				{
					xor1 ^= data1[i];
				}
			}
			return xor1;
		}
		public bool CheckPacketXor()
		{
			// Recomputes the checksum from the current cmd and data and compares it with the
			// stored value.
			if (xor == Calculate_Packet_xor(cmd, data))
					return true;
			return false;
		}
		public bool CheckPacket()
		{
			// Header and Ender are assigned only from the constants in the constructor, so the XOR
			// comparison decides the result.
			if (Header == 0x02 && Ender == 0x03 && CheckPacketXor())
					return true;
			return false;
		}
		public byte Cmd
		{
			get { return cmd; }
		}
		public byte[] Data
		{
			get { return data; }
		}
		public int Xor
		{
			// The checksum byte widened to int.
			get { return xor; }
		}
	}
}
