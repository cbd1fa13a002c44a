using ACL.Sys;
using System;
using System.Threading;

namespace Waiver.UI
{
  public class TimedAction
  {
    private readonly int _TimeOutInMs;
    private readonly Action _Action;
    private readonly object _Lock = new object();
    private string ID = Guid.NewGuid().ToString();
    private int StartCounter = 0;

    public TimedAction(int timeOutInMs, Action action)
    {
      _TimeOutInMs = timeOutInMs;
      _Action = ACL.UI.React.UIContext.GetThreadSafeAction(action);
    }

    public void Start()
    {
      // Wakes any pending wait so at most the latest start can fire.
      Stop();      
      // The counter is incremented outside the lock, so concurrent Start calls may race on it.
      var myStartCounter = ++StartCounter;

      ThreadPool.QueueUserWorkItem(_ =>
      {
        try
        {
          lock (_Lock)
          {
            // Wait returns false only on timeout; a pulse from Stop, or a Stop or newer Start
            // changing the counter, suppresses the action.
            if (!Monitor.Wait(_Lock, _TimeOutInMs) && myStartCounter == StartCounter)
            {
              _Action();
            }
          }
        }
        catch (Exception)
        {
          
        }
      });      
    }

    public void Stop()
    {
      lock (_Lock)
      {
        // A start whose thread has not yet begun to wait misses the pulse; the new count stops it.
        StartCounter++;
        Monitor.PulseAll(_Lock);
      }
    }

  }
}
