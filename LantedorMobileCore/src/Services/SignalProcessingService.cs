using System;
using Lantedor.Mobile.Core.Geolocation;

namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// SignalProcessingService implementation.
    /// </summary>
    internal class SignalProcessingService : ISignalProcessingService
    {
        /// <summary>
        /// Accuracy floor in meters, so the measurement variance is never zero or negative.
        /// </summary>
        private const int MinKalmanAccuracy = 1;

        /// <summary>
        /// A negative variance marks an uninitialised filter; the first reading is returned
        /// unchanged.
        /// </summary>
        private double _kalmanVariance = -1;
        private double _previousLat;
        private double _previousLong;
        private DateTimeOffset _previousReadingTimeStamp;

        /// <summary>
        /// KalmanFiltering provides a probabilistic estimator for which future positions we are going to be.
        /// </summary>
        /// <returns></returns>
        public GeolocationPosition GeolocationKalmanFiltering(GeolocationPosition position)
        {
            // Correct invalid accuracies values, like for negative values we assume an accuracy of 1
            var accuracy = Math.Max(MinKalmanAccuracy, position.Accuracy);

            // Kalman filtering engaged for the first time, we initialize the variables
            if (_kalmanVariance < 0)
            {
                _previousReadingTimeStamp = position.Timestamp;
                _previousLat = position.Latitude;
                _previousLong = position.Longitude;
                _kalmanVariance = accuracy * accuracy;

                return position;
            }

            // Kalman filtering has been engaged for subsequent measures - milli-seconds to seconds
            var time = (position.Timestamp - _previousReadingTimeStamp).TotalMilliseconds;

            // Apply the kalman filter to smooth out the position from the previous one
            if (time > 0)
            {
                // we increase the uncertainty based on the speed and the time since our last position update
                // Meters per sec to Km per ms
                _kalmanVariance += time * position.Speed * position.Speed / 1000;

                // The new timestamp becomes the actual "current"
                _previousReadingTimeStamp = position.Timestamp;
            }

            // Kalman gain matrix  - measure of the relative accuracy of the measurement vs the current state
            var kalmanGain = _kalmanVariance / (_kalmanVariance + accuracy * accuracy);

            // Apply Kalman filter to , estimated next values
            // Current value + KalmanGain * (measured value - current value)
            _previousLat += kalmanGain * (position.Latitude - _previousLat);
            _previousLong += kalmanGain * (position.Longitude - _previousLong);

            // Keep track of the different values
            position.Latitude = _previousLat;
            position.Longitude = _previousLong;
            // The variance shrinks after each update. Example: variance 25 and accuracy 5 give
            // gain 0.5 and a new variance of 12.5.
            _kalmanVariance = (1 - kalmanGain) * _kalmanVariance;

            return position;
        }

        /// <summary>
        /// Resets the estimator for which position we are currently going to be
        /// and stops the smoothing filter it was applying
        /// </summary>
        public void ResetKalmanFiltering()
        {
            // Restores the uninitialised marker, so the next reading reseeds the filter.
            _kalmanVariance = -1;
            _previousLat = _previousLong = 0.0;
            _previousReadingTimeStamp = DateTimeOffset.MinValue;
        }
    }
}
