/*
 * Passes six ints, a float, a string and a bool to event handlers as public, unvalidated EventArgs
 * fields.
 */
using System;

namespace TalnoNo
{
    // Generic class containing the arguments for events
    public class GenericArgs : EventArgs
    {
        public int int01;
        public int int02;
        public int int03;
        public int int04;
        public int int05;
        public int int06;

        public float float01;

        public string string01;

        public bool bool01;
    }
}
