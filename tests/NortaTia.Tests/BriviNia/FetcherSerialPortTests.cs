using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xunit;

namespace NortaTia.Tests.BriviNia
{
    /// <summary>
    /// FetcherSerialPort is internal and Mono raises no DataReceived, so the port's own receive thread and timeout
    /// handler are driven through reflection: bytes are put into the port's frame handler the way
    /// OnSerialPortDataReceived does, then the timer's handler runs.
    /// </summary>
    public class FetcherSerialPortTests
    {
        private const BindingFlags Inst = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        private static readonly Assembly Core = typeof(global::BriviNia.DataProviders.MemoryStructureWrapper).Assembly;

        private readonly object _port;
        private readonly Type _portType;
        private readonly List<byte[]> _frames = new List<byte[]>();
        private readonly List<string> _errors = new List<string>();
        private readonly AutoResetEvent _frameArrived = new AutoResetEvent(false);

        public FetcherSerialPortTests()
        {
            _portType = Core.GetType("BriviNia.CommunicationHandlers.Serial.FetcherSerialPort");
            object settings = Activator.CreateInstance(Core.GetType("BriviNia.CommunicationHandlers.Serial.SerialPortSettings"), true);
            Set(settings, "BaudRate", 9600);
            Set(settings, "DataBits", 8);
            Set(settings, "StopBits", System.IO.Ports.StopBits.One);
            _port = Activator.CreateInstance(_portType, Inst, null, new object[] { "COM1", settings }, null);

            // What OpenPort creates besides opening the device.
            SetField("_receiveMessageQueue", new Queue());
            SetField("_sendMessageQueue", new Queue());
            SetField("_receivedEvent", new ManualResetEvent(false));
            SetField("_isThreadRunning", true);
            // The test plays the timer: a disabled TimerHandler starts no timer of its own.
            Set(GetField("_timeoutErrorHandler"), "IsDisabled", true);

            Subscribe("DataFrameReceived", nameof(OnFrame));
            Subscribe("CommunicationErrorOccured", nameof(OnError));
        }

        [Fact]
        public void ReplyWithoutExpectedLengthIsDeliveredOnTimeoutAndTheNextReplyStartsAFreshBuffer()
        {
            var receiveThread = new Thread(() => Invoke("ReceiveMessageThread"));
            receiveThread.Start();
            try
            {
                byte[] first = { 0x31, 0x32, 0x33 };
                byte[] second = { 0x41, 0x42 };

                ArriveAndFallQuiet(first);
                Assert.True(_frameArrived.WaitOne(5000), "first reply not delivered");
                ArriveAndFallQuiet(second);
                Assert.True(_frameArrived.WaitOne(5000), "second reply not delivered");

                Assert.Equal(new[] { first, second }, _frames);
                Assert.Empty(_errors);

                // Nothing arrives for the next request: the meter does not answer.
                Invoke("OnTimeoutTimeElapsed", null, EventArgs.Empty);
                Assert.Equal(new[] { "MeterIsNotResponding" }, _errors);
                Assert.Equal(2, _frames.Count);
            }
            finally
            {
                SetField("_isThreadRunning", false);
                ((ManualResetEvent)GetField("_receivedEvent")).Set();
                receiveThread.Join(5000);
            }
        }

        [Fact]
        public void APortThatNeverOpenedIsDisposedWithoutAnError()
        {
            // What a port whose OpenPort never ran or failed at Open holds.
            foreach (string field in new[] { "_receiveMessageQueue", "_sendMessageQueue", "_receivedEvent" })
            {
                SetField(field, null);
            }

            _portType.GetMethod("Dispose", Inst | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null).Invoke(_port, null);
            Assert.Empty(_errors);
        }

        /// <summary>
        /// Bytes arrive (as OnSerialPortDataReceived collects them), then the timer expires twice: the first expiry
        /// only sees that bytes came in since it was started, the second finds the line quiet.
        /// </summary>
        private void ArriveAndFallQuiet(byte[] reply)
        {
            object handler = GetField("_receivedMessage");
            PropertyInfo status = handler.GetType().GetProperty("Status", Inst);
            status.SetValue(handler, Enum.Parse(status.PropertyType, "InProgress"));
            handler.GetType().GetMethod("AddBytes", Inst).Invoke(handler, new object[] { reply });
            SetField("_keepTimeoutHandlerRunning", true);

            Invoke("OnTimeoutTimeElapsed", null, EventArgs.Empty);
            Invoke("OnTimeoutTimeElapsed", null, EventArgs.Empty);
        }

        private void OnFrame(object sender, EventArgs e)
        {
            lock (_frames)
            {
                _frames.Add((byte[])e.GetType().GetProperty("Data", Inst).GetValue(e));
            }
            _frameArrived.Set();
        }

        private void OnError(object sender, EventArgs e)
        {
            _errors.Add(e.GetType().GetProperty("ErrorType", Inst).GetValue(e).ToString());
        }

        private void Subscribe(string eventName, string handlerName)
        {
            EventInfo info = _portType.GetEvent(eventName, Inst);
            MethodInfo handler = typeof(FetcherSerialPortTests).GetMethod(handlerName, Inst);
            info.GetAddMethod(true).Invoke(_port, new object[] { Delegate.CreateDelegate(info.EventHandlerType, this, handler) });
        }

        private object Invoke(string method, params object[] args)
        {
            return _portType.GetMethod(method, Inst).Invoke(_port, args.Length == 0 ? null : args);
        }

        private object GetField(string name)
        {
            return _portType.GetField(name, Inst).GetValue(_port);
        }

        private void SetField(string name, object value)
        {
            _portType.GetField(name, Inst).SetValue(_port, value);
        }

        private static void Set(object target, string property, object value)
        {
            target.GetType().GetProperty(property, Inst).SetValue(target, value);
        }
    }
}
