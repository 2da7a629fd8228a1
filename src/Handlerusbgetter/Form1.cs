using System;
using System.Albevel;
using System.Windows.Forms;

namespace Handlerusbgetter
{
    public partial class Form1 : Form
    {
        private Serialreader reader;

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            Serialreader.ComScan(comboBox_port);
            SetButtons();
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (reader != null)
            {
                reader.Close();
            }
        }

        //串口打开时才能使用读写器按钮
        private void SetButtons()
        {
            bool open = reader != null && reader.IsOpen;
            button_open.Text = open ? "Close" : "Open";
            button_search.Enabled = open;
            button_connect.Enabled = open;
            button_disconnect.Enabled = open;
            button_read.Enabled = open;
            button_erase.Enabled = open;
        }

        private void button_open_Click(object sender, EventArgs e)
        {
            if (reader != null)
            {
                reader.Close();
                reader = null;
                label_status.Text = "Port closed";
            }
            else
            {
                try
                {
                    reader = new Serialreader(comboBox_port.Text, 9600);
                }
                catch (Exception ex)
                {
                    label_status.Text = "Cannot open port " + comboBox_port.Text + ": " + ex.Message;
                    return;
                }
                if (reader.SendATEnable())
                    label_status.Text = "Port open, Bluetooth module answered";
                else
                    label_status.Text = "Port open, Bluetooth module did not answer";
            }
            SetButtons();
        }

        private void button_search_Click(object sender, EventArgs e)
        {
            listBox_device.Items.Clear();
            string[] devices = reader.SendATDiscover();
            if (devices == null)
            {
                label_status.Text = "No reader found";
                return;
            }
            listBox_device.Items.AddRange(devices);
            listBox_device.SelectedIndex = 0;
            label_status.Text = devices.Length + " readers found";
        }

        private void button_connect_Click(object sender, EventArgs e)
        {
            if (reader.SendATConnect(listBox_device.SelectedIndex))
                label_status.Text = "Connected";
            else
                label_status.Text = "Connect failed";
        }

        private void button_disconnect_Click(object sender, EventArgs e)
        {
            reader.SendATDisconnect();
            label_status.Text = "Disconnected";
        }

        //逐条读取记录，直到空记录(全0xFF)
        private void button_read_Click(object sender, EventArgs e)
        {
            listBox_record.Items.Clear();
            ISO11785 tag = new ISO11785();
            for (int n = 0; n < 0x1000000 / 8; n++)
            {
                int address = n * 8;
                byte[] record = reader.ReadRecord(new byte[] { (byte)(address >> 16), (byte)(address >> 8), (byte)address });
                if (record == null)
                {
                    label_status.Text = "Reading record " + n + " failed, " + listBox_record.Items.Count + " records read";
                    return;
                }
                if (Array.TrueForAll(record, b => b == 0xFF))
                {
                    break;
                }
                tag.Data64bit_Decoder(record);
                listBox_record.Items.Add(tag.CountryCode.ToString("D3") + " " + tag.NationalCode.ToString("D12"));
            }
            label_status.Text = listBox_record.Items.Count + " records read";
        }

        private void button_erase_Click(object sender, EventArgs e)
        {
            if (reader.Erase())
                label_status.Text = "Memory erased";
            else
                label_status.Text = "Erase failed";
        }
    }
}
