/*
 * Delegate type taking a Recent and a callback that receives a Recent sequence and a Recent.
 */
using System;
using System.Collections.Generic;


namespace SendTo.Code.Delegates
{
    public delegate void AddRecent(Recent recent, Action<IEnumerable<Recent>, Recent> callback);
}
