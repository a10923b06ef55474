/*
 * Decides for one listener whether a new position should be passed on. It adds up the time elapsed
 * between checks and measures distance from the position of the last update it let through. An
 * update fires only when both reach the listener's minimums, and both counters then reset.
 */
using System;
using Plugin.Geolocator.Abstractions;

namespace Lantedor.Mobile.Core.Geolocation
{
    internal class TriggerGeolocationUpdateWatcher : IDisposable
    {
        /// <summary>
        /// Set at construction, so the time counted at the first position includes the wait since
        /// the listener was added.
        /// </summary>
        private DateTime _timeOfLastUpdate = DateTime.Now;

        private Position _positionSinceLastUpdate;

        private int _lastDistanceCalculated;

        private int _currentTotalTimeInMS;

        private IGeolocationListener _geolocationListener;

        public TriggerGeolocationUpdateWatcher(IGeolocationListener geolocationListener)
        {
            _geolocationListener = geolocationListener;
        }

        public bool ShouldTriggerPositionUpdate(Position lastPosition)
        {
            UpdateDistanceTraveled(lastPosition);
            // Both conditions must hold. Example: with 100 m and 10000 ms, a check after 12 s and
            // 80 m does not fire, and time keeps adding up until the distance also reaches 100 m.
            if (_geolocationListener.MinimumDistanceBeforeUpdateInMeters <= _lastDistanceCalculated &&
                _geolocationListener.MinimumTimeBeforeUpdateInMS <= _currentTotalTimeInMS)
            {
                _currentTotalTimeInMS = 0;
                _lastDistanceCalculated = 0;
                _positionSinceLastUpdate = lastPosition;
                return true;
            }

            return false;
        }

        public void Dispose()
        {
            // After disposal ShouldTriggerPositionUpdate must not be called, because it reads the
            // listener's minimums.
            _geolocationListener = null;
        }

        private void UpdateDistanceTraveled(Position lastPosition)
        {
            var currentTime = DateTime.Now;
            _currentTotalTimeInMS += (int)currentTime.Subtract(_timeOfLastUpdate).TotalMilliseconds;
            _timeOfLastUpdate = currentTime;
            // The first position becomes the reference point and the distance stays 0, so a
            // positive distance minimum cannot fire on it.
            if (_positionSinceLastUpdate == null)
            {
                _positionSinceLastUpdate = lastPosition;
                return;
			}
            // The result is treated as kilometers and multiplied by 1000 to get meters. The cast
            // truncates, so 0.0257 becomes 25.
            _lastDistanceCalculated = (int)(_positionSinceLastUpdate.CalculateDistance(lastPosition) * 1000);
        }
    }
}
