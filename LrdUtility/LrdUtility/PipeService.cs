using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using Days.LrdConstant;

namespace Days.LrdUtility
{
    /// <summary>
    /// A message over the program's named pipe: a second start of the program (or a tool) sends it
    /// to the running one. Command says what to do; SendList carries text arguments (for example
    /// sidebar, catalog, asset and media type), SendListUInt asset ids, SendData one value.
    /// </summary>
    [DataContract]
    public class SendObject
    {
        [DataMember]
        public LrdMessage Command { get; set; }

        [DataMember]
        public List<string> SendList { get; set; }

        [DataMember]
        public List<ulong> SendListUInt { get; set; }

        [DataMember]
        public object SendData { get; set; }
    }

    /// <summary>The pipe's WCF contract.</summary>
    [ServiceContract]
    public interface IDaysService
    {
        [OperationContract]
        void Send(SendObject obj);
    }

    public delegate void SendEventHandler(SendObject obj);

    /// <summary>
    /// The receiving end, one instance for the host: each message received is raised as SendEvent,
    /// one call at a time.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class SendService : IDaysService
    {
        public event SendEventHandler SendEvent;

        public void Send(SendObject obj)
        {
            if (SendEvent != null)
                SendEvent(obj);
        }
    }
}
