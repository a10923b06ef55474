/*
 * Model base with a pause/resume lifecycle: it starts paused, Resume clears the flag, runs
 * OnResume and then RaiseAllProperties, and Dispose pauses first only when the model is running,
 * then calls Dispose(true).
 */
using System;

namespace Lantedor.Mobile.Core.Mvvm
{
    public abstract class ModelBase : Bindable, IModel
    {
        public void Dispose()
        {
            if (!_modelPaused)
            {
                Pause();
            }

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Pause()
        {
            // There is no guard here, so pausing twice runs OnPause twice.
            _modelPaused = true;
            OnPause();
        }

        public virtual void RaiseAllProperties()
        {
        }

        public void Resume()
        {
            _modelPaused = false;
            OnResume();

            RaiseAllProperties();
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnResume()
        {
        }

        private bool _modelPaused = true;
    }
}
