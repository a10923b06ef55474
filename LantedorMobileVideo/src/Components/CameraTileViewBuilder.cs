using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Video.Controls.ViewModels;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Components.Tiles;

namespace Lantedor.Mobile.Video.Components
{
	/// <summary>
	///   <para>
	///   Create an instance of <see cref="CameraTileViewModel" />
	///   </para>
	/// </summary>
	/// <seealso cref="ITileViewBuilder" />
	public sealed class CameraTileViewBuilder : ITileViewBuilder
	{
		/// <summary>
		/// Fixed identity of this builder, returned by UniqueId for every instance.
		/// </summary>
		private static readonly Guid ComponentId = new Guid("{CD57F161-2C7F-4DE5-B021-ABF60E8F089C}");
		private readonly IContainerExtension _container;

        /// <summary>
        /// Get the priority
        /// </summary>
        public int Priority => 0;

		/// <summary>
		/// Unique component ID
		/// </summary>
		public Guid UniqueId => ComponentId;

		/// <summary>
		/// Gets or sets whether this instance is enabled
		/// </summary>
		public bool IsEnabled { get; set; } = true;

		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="container"></param>
		public CameraTileViewBuilder(IContainerExtension container)
		{
			_container = container;
		}

		/// <summary>
		/// Create an instance of camera tile view model
		/// </summary>
		/// <param name="content">Adding a camera to workspace</param>
		/// <param name="buildOptions">Contains additional information about the camera.</param>
		public Task<ITileViewModel> CreateViewModelAsync(object content, ITileBuildOptions buildOptions)
		{
			// The factory is resolved on every call rather than once in the constructor.
			var cameraTileViewModelFactory = _container.Resolve<Func<CameraEntity, ITileBuildOptions, CameraTileViewModel>>();
			// Content that is not a CameraEntity reaches the factory as null; callers are expected
			// to check IsSupported first.
			var cameraTile = cameraTileViewModelFactory(content as CameraEntity, buildOptions);
			// Creation is synchronous; the task only fits the async interface.
			return Task.FromResult((ITileViewModel)cameraTile);
		}

		/// <summary>
		/// True if type is camera
		/// </summary>
		public bool IsSupported(object content)
		{
			return content is CameraEntity;
		}

		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
		}
	}
}
