/*
 * Event data carrying a list of assets and an integer event type, both set once in the constructor
 * and read-only afterwards.
 */
using DallaRex.Result;
using System;
using System.Collections.Generic;

namespace DallaRex.Interface
{
    public class AssetsChangedEventArgs : EventArgs
    {
        public List<AssetsInfo> Assets { get; }

        public int EventType { get; }

        public AssetsChangedEventArgs(List<AssetsInfo> assets, int eventType)
        {
            Assets = assets;
            EventType = eventType;
        }
    }
}
