// Stand-in for the UBDA analytics SDK: event descriptors whose Send builds a Msg and hands it to the listeners.
using System;
using System.Collections.Generic;

namespace UBDA
{
    /// One analytics event: up to three (identifier, label) pairs.
    public class Msg
    {
        public string lv1e, lv1c, lv2e, lv2c, lv3e, lv3c;
    }

    public static class Sender
    {
        static readonly List<Action<Msg>> handlers = new List<Action<Msg>>();

        static Sender() { UnityStub.Engine.Resetting += () => handlers.Clear(); }

        /// Adds (isOn) or removes the handler.
        public static void Listen(bool isOn, Action<Msg> handler)
        {
            if (isOn) handlers.Add(handler); else handlers.Remove(handler);
        }

        internal static void Send(Msg msg)
        {
            foreach (var h in handlers.ToArray()) h(msg);
        }
    }

    /// Two pairs; Send(value) puts the number in the third pair.
    public class Lv2
    {
        readonly string lv1e, lv1c, lv2e, lv2c;

        public Lv2(string lv1e, string lv1c, string lv2e, string lv2c)
        {
            this.lv1e = lv1e; this.lv1c = lv1c; this.lv2e = lv2e; this.lv2c = lv2c;
        }

        public void Send(int value)
        {
            string v = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            Sender.Send(new Msg { lv1e = lv1e, lv1c = lv1c, lv2e = lv2e, lv2c = lv2c, lv3e = v, lv3c = v });
        }
    }

    public class Lv3
    {
        readonly Msg pairs;

        public Lv3(string lv1e, string lv1c, string lv2e, string lv2c, string lv3e, string lv3c)
        {
            pairs = new Msg { lv1e = lv1e, lv1c = lv1c, lv2e = lv2e, lv2c = lv2c, lv3e = lv3e, lv3c = lv3c };
        }

        public void Send()
        {
            Sender.Send(new Msg { lv1e = pairs.lv1e, lv1c = pairs.lv1c, lv2e = pairs.lv2e, lv2c = pairs.lv2c, lv3e = pairs.lv3e, lv3c = pairs.lv3c });
        }
    }
}
