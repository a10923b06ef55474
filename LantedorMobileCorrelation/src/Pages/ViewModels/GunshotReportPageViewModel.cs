/*
 * Loads gunshot records from a custom report and shows them newest first. Navigating to the page
 * executes RefreshCommand, which calls Refresh. Refresh serializes an XML filter, sends it with
 * the report ID through the workspace client, turns each returned row into a gunshot, sorts the
 * rows and fills the bound collection. IsRefreshing is the shared state: the command's can-execute
 * check reads it, and Refresh resets it on every exit path.
 */
namespace Lantedor.Mobile.Correlation.Pages.ViewModels
{
  using System;
  using System.Collections;
  using System.Collections.ObjectModel;
  using System.IO;
  using System.Linq;
  using System.Threading.Tasks;

  using Lantedor.Mobile.Core;
  using Lantedor.Mobile.Core.Commands;
  using Lantedor.Mobile.Core.Mvvm;
  using Lantedor.Mobile.Core.Navigation;
  using Lantedor.Mobile.Core.Services;
  using Lantedor.Mobile.Correlation.Common;
  using Lantedor.Mobile.Interfaces.Data;
  using Lantedor.Mobile.Interfaces.Services;
  using Lantedor.Sdk.Rest.Client.Client.Reports;
  using System.Xml.Serialization;
  using Xamarin.Forms;

  public sealed class GunshotReportPageViewModel : PageViewModelBase
  {
    private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;

    public bool IsRefreshing
    {
      get => _isRefreshing;
      set => this.SetProperty(ref _isRefreshing, value);
    }

    public ActionCommand RefreshCommand { get; }

    /// <summary>
    /// Exposes the same observable collection that Refresh clears and refills, so the view sees
    /// each added item.
    /// </summary>
    public IList Results => _results;

    private readonly ObservableCollection<IGunshot> _results = new ObservableCollection<IGunshot>();

    private bool _isRefreshing;

    // ReSharper disable once NotNullMemberIsNotInitialized
    public GunshotReportPageViewModel(INavigationService navigationService, IWorkspaceSecurityCenterClient scClient) : base(navigationService)
    {
      _workspaceSecurityCenterClient = scClient;

      // Ties the command's availability to IsRefreshing, which OnRefreshCanExecute negates.
      RefreshCommand = new ActionCommand(OnRefreshExecute, OnRefreshCanExecute)
        .ObservesCanExecute(() => IsRefreshing);
    }

    /// <summary>
    /// Runs fire-and-forget from OnRefreshExecute, so callers cannot await it and IsRefreshing is
    /// the only sign that a query is in progress.
    /// </summary>
    private async void Refresh()
    {
      IsRefreshing = true;

      // When not logged on, nothing is queried and the previous results stay in the list.
      if (!_workspaceSecurityCenterClient.IsLoggedOn)
      {
        IsRefreshing = false;
        return;
      }

      try
      {
        // The list is cleared before the query, so a failed or empty query leaves it empty.
        _results.Clear();

        var report = new CustomReport
        {
          CustomReportId = GunshotReportType
        };

        var filter = new GunshotXmlReportFilter
        {
          IncludeArchived = true,
          EventId = null,
        };

        XmlSerializer xmlSerializer = new XmlSerializer(typeof(GunshotXmlReportFilter));

        using (var sw = new StringWriter())
        {
          xmlSerializer.Serialize(sw, filter);
          report.FilterData = sw.ToString();
        }

        CustomReportResult result = await _workspaceSecurityCenterClient.QueryAsync<CustomReportResult>(report);

        if (result != null)
        {
          // Each row is converted to a Gunshot; a null result adds nothing.
          var gunshots = result.Results.Select(row => (IGunshot)row.ToObject<Gunshot>()).ToList();
          gunshots.Sort(SortByTimestamp);
          foreach (var gunshot in gunshots)
            _results.Add(gunshot);
        }

      }
      catch (Exception e)
      {
        Application.Current.Trace("Error occured while querying", e, this);
      }
      finally
      {
        IsRefreshing = false;
      }
    }

    /// <summary>
    /// Puts nulls first, then orders by descending timestamp: with x at 10:00 and y at 11:00,
    /// y.CompareTo(x) is positive, so the 11:00 shot comes first.
    /// </summary>
    private int SortByTimestamp(IGunshot x, IGunshot y)
    {
      if (x == null && y == null)
        return 0;

      if (x == null)
        return -1;

      if (y == null)
        return 1;

      return y.Timestamp.CompareTo(x.Timestamp);
    }

    public override async Task OnNavigatedTo(NavigationParameters parameters)
    {
      await base.OnNavigatedTo(parameters);
      // The list reloads on every navigation to the page.
      RefreshCommand.Execute();
    }

    private bool OnRefreshCanExecute()
    {
      return !IsRefreshing;
    }
    private void OnRefreshExecute()
    {
      Refresh();
    }

    private static readonly Guid GunshotReportType = new Guid("{86598872-97EF-412C-87AD-03BCB338DEB2}");

    /// <summary>
    /// Refresh leaves the filter's bounding box null; when set, it serializes as a nested element
    /// of latitude and longitude bounds.
    /// </summary>
    [XmlRoot("BoundingBox")]
    public sealed class BoundingBox
    {
      [XmlElement]
      public double LatitudeMax;

      [XmlElement]
      public double LatitudeMin;

      [XmlElement]
      public double LongitudeMax;

      [XmlElement]
      public double LongitudeMin;

      public BoundingBox()
      {

      }

      public BoundingBox(double latitudeMax, double latitudeMin, double longitudeMax, double longitudeMin)
      {
        this.LatitudeMax = latitudeMax;
        this.LatitudeMin = latitudeMin;
        this.LongitudeMax = longitudeMax;
        this.LongitudeMin = longitudeMin;
      }
    }

    [XmlRoot("GunshotXmlReportFilter")]
    public sealed class GunshotXmlReportFilter
    {
      public int? EventId { get; set; }

      public Guid? EntryId { get; set; }

      public BoundingBox BoundingBox { get; set; }
      public bool IncludeArchived { get; set; }
    }
  }
}
