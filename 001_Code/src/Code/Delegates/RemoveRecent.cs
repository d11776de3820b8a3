/*
 * Same signature as AddRecent: a Recent plus a callback receiving a Recent sequence and a Recent.
 */
using System;
using System.Collections.Generic;

namespace SendTo.Code.Delegates
{
    public delegate void RemoveRecent(Recent recent, Action<IEnumerable<Recent>, Recent> callback);
}
