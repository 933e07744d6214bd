/*
 * Exposes a read-only GPXOn flag whose backing field starts as true and is never changed by this
 * class.
 */
using System;

namespace Days.Converter
{
    public class GPXRead 
    {
        private bool _on = true;
        public Boolean GPXOn
        {
            get
            {
                return _on;
            }
        }
    }
}
