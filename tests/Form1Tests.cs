using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Handlerusbgetter.Tests
{
    public class Form1Tests
    {
        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        static void OpenAndConnect(Form form, string port)
        {
            ComboBox comboBox_port = Find<ComboBox>(form, "comboBox_port");
            Assert.Contains(port, comboBox_port.Items.Cast<string>());
            comboBox_port.Text = port;
            Find<Button>(form, "button_open").PerformClick();
            Find<Button>(form, "button_search").PerformClick();
            Find<Button>(form, "button_connect").PerformClick();
            Assert.Equal("Connected", Find<Label>(form, "label_status").Text);
        }

        [Fact]
        public void ReadListsTheStoredRecords()
        {
            using (ReaderStandIn standIn = new ReaderStandIn("141a99bedcf90080", "405aa89820840080"))
            {
                Form1 form = new Form1();
                try
                {
                    form.Show();
                    OpenAndConnect(form, standIn.Port);
                    Find<Button>(form, "button_read").PerformClick();
                    Assert.Equal(new[] { "999 123456789012", "528 140000123456" },
                        Find<ListBox>(form, "listBox_record").Items.Cast<string>());
                }
                finally
                {
                    form.Close();
                }
            }
        }

        [Fact]
        public void EraseThenReadListsNoRecord()
        {
            using (ReaderStandIn standIn = new ReaderStandIn("141a99bedcf90080"))
            {
                Form1 form = new Form1();
                try
                {
                    form.Show();
                    OpenAndConnect(form, standIn.Port);
                    Find<Button>(form, "button_erase").PerformClick();
                    Find<Button>(form, "button_read").PerformClick();
                    Assert.Empty(Find<ListBox>(form, "listBox_record").Items);
                    Assert.Equal("0 records read", Find<Label>(form, "label_status").Text);
                }
                finally
                {
                    form.Close();
                }
            }
        }

        [Fact]
        public void APortThatCannotBeOpenedIsReportedAndStaysClosed()
        {
            Form1 form = new Form1();
            try
            {
                form.Show();
                Find<ComboBox>(form, "comboBox_port").Text = "";
                Find<Button>(form, "button_open").PerformClick();
                Assert.StartsWith("Cannot open port", Find<Label>(form, "label_status").Text);
                Assert.Equal("Open", Find<Button>(form, "button_open").Text);
                Assert.False(Find<Button>(form, "button_read").Enabled);
            }
            finally
            {
                form.Close();
            }
        }
    }
}
