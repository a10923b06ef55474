/*
 * Stream information keyed by StreamInfoKey, read one key at a time or all together, with an event
 * naming the changed key.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.Video.Interfaces {
    public interface IVideoStreamInfo {
        event EventHandler<StreamInfoKey> InfoChanged;
        string GetInfo(StreamInfoKey streamInfoKey);
        IDictionary<StreamInfoKey, string> GetAllInformations();
    }
}
