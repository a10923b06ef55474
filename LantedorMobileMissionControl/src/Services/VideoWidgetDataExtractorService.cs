/*
 * Turns a mixed list of alarms, alarm instances and entities into video widget data positioned at
 * the given seek time. Alarm entities and alarm instances are resolved through the alarm service's
 * relevant entities, keeping only video widget data. Other entities go through the camera
 * extractor, and each camera found becomes one VideoWidgetData. Items are handled one at a time,
 * and results are appended in list order.
 */
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lantedor.Mobile.MissionControl.Services
{
    internal class VideoWidgetDataExtractorService : IVideoWidgetDataExtractorService
    {
        private readonly IAlarmService _alarmService;
        private readonly ICameraExtractorService _cameraExtractorService;

        public VideoWidgetDataExtractorService(IAlarmService alarmService, ICameraExtractorService cameraExtractorService)
        {
            _alarmService = alarmService;
            _cameraExtractorService = cameraExtractorService;
        }

        public async Task<IList<VideoWidgetData>> ExtractVideosAsync(IList<object> items, DateTime seekTime)
        {
            var videos = new List<VideoWidgetData>();
            foreach (object item in items)
            {
                // Cases are tried top to bottom, so an item matching an earlier case never reaches
                // a later one; items matching no case are skipped without error.
                switch (item)
                {
                    // case of alarm instance into collection
                    case AlarmEntity alarmEntity:
                        // The first active alarm instance, when there is one, is used for the
                        // lookup instead of the alarm entity itself.
                        var alarminstance = _alarmService.GetEntityActiveAlarms(alarmEntity)?.FirstOrDefault();
                        //when we have the instance, we pass in this context
                        var datas = alarminstance is null ?
                            await _alarmService.GetRelevantEntities(alarmEntity, seekTime) :
                            await _alarmService.GetRelevantEntities(alarminstance, seekTime);
                        //filter only video widget into datas
                        videos.AddRange(datas.OfType<VideoWidgetData>());
                        break;

                    // if alarm widget get only datas like video
                    case Lantedor.Mobile.Interfaces.Services.IAlarmInstance alarmInstance:
                        videos.AddRange((await _alarmService.GetRelevantEntities(alarmInstance, seekTime)).OfType<VideoWidgetData>());
                        break;
                    // when we have a camera
                    case Entity entity:
                        var cameraEntities = await _cameraExtractorService.ExtractCamerasAsync(new List<IEntity> { entity });
                        foreach (var camera in cameraEntities.OfType<CameraEntity>())
                        {
                            videos.Add(new VideoWidgetData(camera, seekTime));
                        }
                        break;
                }
            }
            return videos;
        }
    }
}
