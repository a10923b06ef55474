/*
 * Keeps video feeds grouped into pages, with one page current at a time, and keeps per-feed
 * subscriptions only on the feeds of the current page. Replacing the pages or changing the current
 * page removes subscriptions from the old page and adds them to the new one, through virtual
 * per-feed hooks that subclasses override. A page change runs OnWillChangeCurrentPage before the
 * index moves and OnCurrentPageChanged after it; both run fire-and-forget, and their exceptions
 * are only traced as warnings. Dispose unsubscribes the current page and empties every page list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.MultiVideoFeedBehaviors
{
    public abstract class MultiVideoFeedBehaviorBase : IDisposable
    {
        #region Fields

        /// <summary>
        /// Outer list is the pages, inner lists are feeds, and entries may be null; it starts empty
        /// so Count checks never meet a null list.
        /// </summary>
        private IList<IList<IVideoFeed?>> _videoFeedPages = new List<IList<IVideoFeed?>>();
        /// <summary>
        /// Page whose subscriptions OnCurrentPageChanged removes; the setter stores the old index
        /// here before switching.
        /// </summary>
        private int _previousPage;
        private int _currentPage;

        #endregion

        #region Protected properties
        
        protected IList<IVideoFeed?> CurrentVideoFeeds
        {
            // With no pages this returns a new empty list, so adding to it changes no page;
            // otherwise CurrentPage must be a valid index.
            get => VideoFeedPages?.Count > 0 ? VideoFeedPages?[CurrentPage] :  new List<IVideoFeed?>();
        }

        protected IList<IVideoFeed?> IdleVideoFeeds
        {
            // Flattens every page except the current one, e.g. pages [[a,b],[c],[d]] with
            // CurrentPage 1 give [a,b,d].
            get => VideoFeedPages?.Count > 0 ? VideoFeedPages.Where((m,i) => i != CurrentPage).SelectMany(i => i).ToList() :  new List<IVideoFeed?>();
        }
        
        #endregion
        
        #region Properties

        public int CurrentPage
        {
            get => _currentPage;
            set
            {
                // An unchanged value returns early, so no hooks run and subscriptions stay as they
                // are.
                if (_currentPage == value)
                {
                    return;
                }
                _previousPage = _currentPage;
                
                // Started while _currentPage still holds the old page; the setter does not wait
                // for it.
                OnWillChangeCurrentPage(_previousPage)
                    .OnException(exc => Application.Current.Trace("Warning", "Exception while changing current page",
                        exc, methodName: nameof(CurrentPage)))
                    .FireAndForget();

                _currentPage = value;
                
                OnCurrentPageChanged(_previousPage)
                    .OnException(exc => Application.Current.Trace("Warning", "Exception while changing current page",
                        exc, methodName: nameof(CurrentPage)))
                    .FireAndForget();
            }
        }
        
        public IList<IList<IVideoFeed?>> VideoFeedPages
        {
            get => _videoFeedPages;
            protected set
            {
                // The old pages are unsubscribed before being replaced, so no handlers stay on
                // feeds that are no longer tracked. CurrentPage is kept unless it is past the last new page.
                OnWillSetVideoFeedPages();
                _videoFeedPages = value;
                // Example: CurrentPage 4 with 2 new pages becomes 1; with 0 new pages it is kept.
                // It is set through the field, so no page-change hooks run.
                if (_videoFeedPages.Count > 0 && _currentPage >= _videoFeedPages.Count)
                {
                    _currentPage = _videoFeedPages.Count - 1;
                }
                OnSetVideoFeedPages();
            }
        }
        
        #endregion

        #region Public methods

        public void Dispose() => Dispose(true);

        public virtual void SetVideoFeedPages(IList<IList<IVideoFeed?>> videoFeedPages)
        {
            // A null argument leaves the existing pages and subscriptions in place.
            if (videoFeedPages == null)
            {
                return;
            }
            VideoFeedPages = videoFeedPages;
        }


        #endregion

        #region Protected methods

        /// <summary>
        /// Only the current page has handlers attached, so it alone is unsubscribed; the inner
        /// lists cleared are the same instances passed to SetVideoFeedPages.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnsubscribeFromPage(CurrentPage); 
                
                foreach (var m in VideoFeedPages)
                {
                    m.Clear();
                }
                VideoFeedPages.Clear();
            }
        }
        
        protected virtual void OnSetVideoFeedPages()
        {
            SubscribeToPage(CurrentPage);
        }

        protected virtual void OnWillSetVideoFeedPages()
        {
            UnsubscribeFromPage(CurrentPage);
        }
        
        /// <summary>
        /// Called for every entry of a page being left, null entries included.
        /// </summary>
        protected virtual void UnsubscribeFromVideoFeed(IVideoFeed? videoFeed)
        {
        }
        
        protected virtual void SubscribeToVideoFeed(IVideoFeed? videoFeed)
        {
        }

        protected virtual Task OnCurrentPageChanged(int previousPage)
        {
            // Reads the field the setter filled rather than the parameter; afterwards
            // _previousPage equals the current page.
            UnsubscribeFromPage(_previousPage);
            SubscribeToPage(CurrentPage);
            _previousPage = CurrentPage;
            return Task.FromResult(true);
        }

        protected virtual Task OnWillChangeCurrentPage(int previousPage)
        {
            return Task.FromResult(true);
        }
        
        #endregion

        #region Private methos

        /// <summary>
        /// Out-of-range indexes, such as any page while the list is empty, make this a no-op.
        /// </summary>
        private void UnsubscribeFromPage(int page)
        {
            if (page >= 0 && page < VideoFeedPages.Count)
            {
                foreach (var videoFeed in VideoFeedPages[page])
                {
                    UnsubscribeFromVideoFeed(videoFeed);
                }
            }
        }
        
        private void SubscribeToPage(int page)
        {
            if (page >= 0 && page < VideoFeedPages.Count)
            {
                foreach (var videoFeed in VideoFeedPages[page])
                {
                    SubscribeToVideoFeed(videoFeed);
                }
            }
        }
        
        #endregion
    }
}
