/*
 * Wraps one System.Threading.Timer in two modes. Start fires TimerElapsed once after Delay and
 * then disposes the timer. CountUp raises TimerTick every period and flags the tick that reaches
 * top. Both modes share _timer, so starting either one disposes the other's timer through Reset.
 * Callbacks run on thread-pool threads.
 */
using System; 
using System.Threading; 

namespace BriviNia.CommunicationHandlers
{
	
		internal class TimerHandlerEventArgs : EventArgs
		{
			private bool _isLastTick;

			public bool IsLastTick
			{
				get { return _isLastTick; }
				set { _isLastTick = value; }
			}

			public TimerHandlerEventArgs(bool isLastTick)
			{
				_isLastTick = isLastTick;
			}
		}
		
    internal class TimerHandler
    {
        // Private fields
        private System.Threading.Timer _timer;
        private int _delay = 0;
        private int _period = Timeout.Infinite;
        private int _currentCount;
        private int _top = -1;
        private bool _isDisabled;

        public event EventHandler TimerElapsed;
        public event EventHandler <TimerHandlerEventArgs> TimerTick;

        public int Delay 
        {
            get { return _delay; }
            set { _delay = value; }
        }

        public int CurrentTime
        {
            // Gives ticks multiplied by the period in seconds: 5 ticks at 1000 ms is 5.
            get { return (int) (_currentCount * _period / 1000.0) ; }
        }

        public bool IsDisabled
        {
            get { return _isDisabled; }
            set { _isDisabled = value; }
        }

        public TimerHandler(int delay, int period) 
        {
            _delay = delay;
            _period = period;
        }

        // Methods
        public void Start() 
        {
            // IsDisabled only blocks Start; CountUp ignores it.
            if (!_isDisabled)
            {
                Reset();
                _timer = new Timer(new TimerCallback(OnTimerElapsed), null, _delay, _period);
            }
        }

			
        // Methods
        public void CountUp(int top) 
        {
            // The count restarts at zero each time. Passing -1 as top makes the count unbounded,
            // so no tick is ever marked as last.
            _currentCount = 0;
            _top = top;
            Reset();
            _timer = new Timer(new TimerCallback(OnTimerTick), null, _delay, _period);
        }


        public void Reset() 
        {
            if (_timer!= null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }
        
        private void OnTimerTick(Object sender)
        {
            _currentCount++;
            // With top 3, ticks 1 and 2 carry false, tick 3 carries true, and tick 4 stops the
            // timer without raising an event.
            if (_currentCount > _top && _top != -1)
            {
                Reset(); 
                return;
            }
            TimerHandlerEventArgs timerHandlerArgs;
            
            if (_top == -1)
            {
                timerHandlerArgs = new TimerHandlerEventArgs(false);
            } else if (_top == _currentCount )
            {
                timerHandlerArgs = new TimerHandlerEventArgs(true);
            } else 
            {
                timerHandlerArgs = new TimerHandlerEventArgs(false);
            }

            // A tick that fires after Reset has nulled _timer raises no event.
            if (_timer != null && TimerTick != null)
            {
                TimerTick(this, timerHandlerArgs);
            }
        }

        private void OnTimerElapsed(Object sender)
        {
            // The callback that finds _timer non-null disposes it before raising the event, so a
            // later callback that finds it null raises nothing.
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
                if (TimerElapsed != null)
                {
                    TimerElapsed(this, EventArgs.Empty);
                }
            }
        }
    }
}
