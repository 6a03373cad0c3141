/*
 * Immutable event payload pairing a sensed object with the tag under which it entered or left.
 */
using System;

namespace LorriTra.AI {
    public class TagSensorEventArgs : EventArgs {
        /* PROPERTIES */

        public string       Tag                 { get; private set; }
        public object       Value               { get; private set; }

        public TagSensorEventArgs(string tag, object value) {
            Tag     = tag;
            Value   = value;
        }
    }
}
