/*
 * Carries an event name and payload; without arguments, the name is the runtime type's full name.
 */
namespace LuaFramework
{
    public class EventBase
    {
        public string sEventName;
        public object eventValue;

        public EventBase()
        {
            this.sEventName = this.GetType().FullName;
        }

        public EventBase(string eventName, object ev)
        {
            this.eventValue = ev;
            this.sEventName = eventName;
        }
    }

}
