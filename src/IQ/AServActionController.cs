/*
 * Abstract base for controllers of action messages; received data goes unchanged to the base
 * class's DataReceived.
 */
using SELRANEX;
using IQ.JSON;
using UnityEngine;

namespace IQ {
    public abstract class AServActionController : AbstractAServServerController
    {
        public AServActionController() : base() { }

        public override void DataReceived(Data aCommand, Message aMessage)
        {
            base.DataReceived(aCommand, aMessage);
        }
    }
}
