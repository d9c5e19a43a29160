using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SC_Controller;
using SC_Controller.ViewObjects;
using ZalraNo.Model;

namespace SuiteTests.Sc
{
    /// <summary>
    /// Runs SC_Controller's Main window on its own UI thread with a message loop, as the program
    /// does, and reaches its private members the way its own designer and handlers do. One window
    /// serves the tests of a class, as one serves the program.
    /// </summary>
    public sealed class MainWindow : IDisposable
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        private readonly Thread ui;
        public Main Form { get; private set; }

        public MainWindow()
        {
            Exception failure = null;
            ManualResetEvent shown = new ManualResetEvent(false);
            ui = new Thread(() =>
            {
                try
                {
                    Form = new Main();
                    Form.Load += (s, e) => SynchronizationContext.SetSynchronizationContext(new FormContext(Form));
                    Form.Shown += (s, e) => shown.Set();
                    Application.Run(Form);
                }
                catch (Exception ex)
                {
                    failure = ex;
                    shown.Set();
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            if (!shown.WaitOne(60000) || failure != null)
                throw new Exception("Main did not start", failure);
        }

        public T Get<T>(string field)
        {
            return (T)OnUi(() => typeof(Main).GetField(field, Any).GetValue(Form));
        }

        public object Call(string method, params object[] args)
        {
            return OnUi(() => typeof(Main).GetMethod(method, Any).Invoke(Form, args));
        }

        public string GuiMode
        {
            get { return OnUi(() => typeof(Main).GetField("guiMode", Any).GetValue(Form).ToString()).ToString(); }
        }

        /// <summary>
        /// Points the custom entry (the last one in the list) at the meter and selects it, as
        /// the Edit dialog does on OK.
        /// </summary>
        public void EditCustomEntry(MeterInfoModel meter)
        {
            OnUi(() =>
            {
                ImageComboBoxEdit cb = Get<ImageComboBoxEdit>("cbComPort");
                int last = cb.Properties.Items.Count - 1;
                ((ViewConnection_MeterList)cb.Properties.Items[last].Value).Connection.MeterInfo = meter;
                cb.SelectedIndex = last;
                Call("UpdateConnectionInfo");
                return null;
            });
        }

        public object OnUi(Func<object> f)
        {
            return Form.Invoke(f);
        }

        /// <summary>
        /// Waits until the condition, checked on the UI thread, holds.
        /// </summary>
        public bool WaitFor(Func<bool> condition, int ms)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < ms)
            {
                if ((bool)OnUi(() => condition()))
                    return true;
                Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>
        /// Mono's WindowsFormsSynchronizationContext posts to the thread that made the first one in
        /// the process, which is gone when another test's form made it. Main's BackgroundWorkers
        /// report through the context of its own thread, as they do in the program.
        /// </summary>
        private sealed class FormContext : SynchronizationContext
        {
            private readonly Control control;

            public FormContext(Control control)
            {
                this.control = control;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                control.BeginInvoke(d, state);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                control.Invoke(d, state);
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }

        public void Dispose()
        {
            try
            {
                OnUi(() => { Form.Close(); return null; });
            }
            catch (Exception)
            {
            }
            ui.Join(10000);
            // Main hands its trace listeners to the process-wide list and never takes them back.
            for (int i = Trace.Listeners.Count - 1; i >= 0; i--)
                if (Trace.Listeners[i] is RichTextboxTraceListener)
                    Trace.Listeners.RemoveAt(i);
        }
    }
}
