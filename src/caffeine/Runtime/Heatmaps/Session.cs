/*
 * Records a tracked object's position and heading into heatmap series, driven by a status machine
 * on a MonoBehaviour. Initialize binds the metadata, session ID and tracked object, and reads the
 * object's IXRInput. StartRecording opens a new Series, and Update adds one data point per frame
 * while the status is Recording. PauseRecording and StopRecording halt sampling. End closes any
 * recording and hands a Heatmap holding all the series to APIQueue. Every status change goes
 * through SetStatus, which raises StatusChanged with the old and new values. Most calls made in
 * the wrong status log a warning and return.
 */
using System;
using System.Collections.Generic;
using Caffeine.Runtime.Heatmaps.Data;
using Caffeine.XR;
using UnityEngine;

namespace Caffeine.Runtime.Heatmaps
{
    public class StatusChangedArgs : EventArgs
    {
        public SessionStatus PreviousStatus;
        public SessionStatus Status;
    }
    
    public class Session : MonoBehaviour
    {
        /// <summary>
        /// _secondsRecorded becomes MeteredSeconds in the uploaded heatmap.
        /// </summary>
        private float _secondsRecorded;
        private float _secondsPaused;
        private float _secondsIdle;
        private float _secondsLifetime;
        
        private string sceneID;
        private string _sceneVersion;
        
        /// <summary>
        /// The series now receiving data points. Series also holds it, so samples added here end up
        /// in the upload.
        /// </summary>
        private Series _series;
        private DataPointMetaData _dataPointMetaData;
        
        private DateTime _beganAt;
        
        /// <summary>
        /// Null until Initialize. Each StartRecording call adds one entry.
        /// </summary>
        private List<Series> Series;
        private MetaData _metaData;
        private string _sessionId;

        public Transform TrackedObject;
        
        private SessionStatus _previousStatus = SessionStatus.Uninitialized;
        private SessionStatus _status = SessionStatus.Uninitialized;
        public event EventHandler<StatusChangedArgs> StatusChanged;

        private IXRInput xrInput;
        
        public MetaData MetaData => _metaData;
        public SessionStatus Status => _status;
        public string SessionId => _sessionId;
        
        void Update()
        {
            // Lifetime counts every frame, whatever the status.
            _secondsLifetime += Time.deltaTime;
            // Time is added to _secondsRecorded, and a sample is taken, only in frames where the
            // status is Recording. At 90 frames per second that is about 90 samples per recorded
            // second, so the sample count follows the frame rate.
            if (_status == SessionStatus.Recording)
            {
                switch (_status)
                {
                    case SessionStatus.Ended:
                        break;
                    case SessionStatus.Initialized:
                        _secondsIdle += Time.deltaTime;
                        break;
                    case SessionStatus.Paused:
                        _secondsPaused += Time.deltaTime;
                        break;
                    case SessionStatus.Recording:
                        _secondsRecorded += Time.deltaTime;
                        RecordDataPoint();
                        break;
                    case SessionStatus.Stopped:
                        _secondsIdle += Time.deltaTime;
                        break;
                    case SessionStatus.Uninitialized:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Only the first call on an Uninitialized session takes effect. An empty sessionId also
        /// rejects the call, but a null sceneVersion is accepted.
        /// </summary>
        public void Initialize(MetaData metaData, string sessionId, Transform trackedObject, string sceneVersion)
        {
            if (_status != SessionStatus.Uninitialized)
            {
                Debug.LogWarning("Session has already been initialized. Create a new session if you wish to change the configuration.");
                return;
            }

            // These warnings name each null argument. An empty sessionId is caught only by the
            // combined check below.
            if (metaData == null) Debug.LogWarning($"Session MetaData must not be null");
            if (sessionId == null) Debug.LogWarning($"sessionId parameter must not be null.");
            if (trackedObject == null) Debug.LogWarning($"trackedObject parameter must not be null.");

            if (string.IsNullOrEmpty(sessionId) || trackedObject == null || metaData == null)
            {
                Debug.LogWarning($"SessionID  Or Tracked Object must not be null");
                return;
            }

            _beganAt = DateTime.Now;
            Series = new List<Series>();
            _sceneVersion = sceneVersion;
            _sessionId = sessionId;
            _metaData = metaData;
            TrackedObject = trackedObject;
            // The IXRInput must be on the tracked object itself, because RecordDataPoint reads
            // every sample from it.
            xrInput = trackedObject.GetComponent<IXRInput>();

            SetStatus(SessionStatus.Initialized);
        }

        /// <summary>
        /// Stop capturing data and finalizes the session.
        /// Once the Session has been ended it can not be used again - create a new session if you wish to record more data.
        /// </summary>
        public void End()
        {
			if (_status == SessionStatus.Ended)
            {
                Debug.LogWarning("Session has already ended. Create a new session if you wish to record more data.");
                return;
            }

            // Only Recording goes through StopRecording here, which stamps the current series' end
            // time.
            if (_status == SessionStatus.Recording)
                StopRecording();

            // With no series, for example after Initialize followed directly by End, nothing is
            // queued but the session still moves to Ended.
            if (Series == null || Series.Count < 1)
            {
                Debug.LogWarning("No data has been recorded, discarding session..");
                SetStatus(SessionStatus.Ended);
                return;
            }
            
            // The Series list is passed by reference into the payload.
            var session = new Heatmap
            {
                SessionId = _sessionId,
                BeganAt = _beganAt,
                EndedAt = DateTime.Now,
                MeteredSeconds = _secondsRecorded,
                MetaData = _metaData,
                Series = Series
            };

            SetStatus(SessionStatus.Ended);
            // Add is not awaited, so End can return before the heatmap is cached or uploaded.
            APIQueue.Add(session);
        }

        /// <summary>
        /// Allowed from Initialized or Stopped. Each call makes a fresh series for sId, so Start,
        /// Stop, Start gives two series in the upload.
        /// </summary>
        public void StartRecording(string sId, DataPointMetaData dataPointMetaData)
        {
            if(_status == SessionStatus.Uninitialized) { Debug.LogWarning("Session must be initialized before recording can be started."); return; }
            
            if(_status == SessionStatus.Paused) { Debug.LogWarning("Recording is currently paused, use ContinueRecording if you intend to resume recording."); return; }
            
            if(_status == SessionStatus.Recording) { Debug.LogWarning("Currently recording, call StopRecording() first if you intend to start a new recording."); return; }
            
            if(_status == SessionStatus.Ended) { Debug.LogWarning("Session has already ended."); return; }

            // A null metadata argument is replaced with an empty instance.
            if (dataPointMetaData == null) dataPointMetaData = new DataPointMetaData();

            sceneID = sId;
            _dataPointMetaData = dataPointMetaData;
            
            _series = new Series
            {
                SceneID = sceneID,
                SceneVersion = _sceneVersion,
                BeganAt = DateTime.Now,
                DataPoints = new List<DataPoint>()
            };
            
            Series.Add(_series);
            
            SetStatus(SessionStatus.Recording);
        }

        public void PauseRecording()
        {
            if(_status != SessionStatus.Recording) { Debug.LogWarning("Not currently recording."); return; }
            
            SetStatus(SessionStatus.Paused);
        }

        /// <summary>
        /// Allowed from Recording or Paused. After this, StartRecording may open another series.
        /// </summary>
        public void StopRecording()
        {
            if(_status != SessionStatus.Recording && _status != SessionStatus.Paused) { Debug.LogWarning("Not currently recording."); return; }
			
			if(_series != null && !_series.Equals(null))
			{
            	_series.EndedAt = DateTime.Now;
			}
            
            SetStatus(SessionStatus.Stopped);
        }
        
        /// <summary>
        /// Resumes sampling into the same series, so a pause leaves a time gap inside one series
        /// instead of starting a new one.
        /// </summary>
        private void ContinueRecording()
        {
            if(_status != SessionStatus.Paused) { Debug.LogWarning("Not currently paused."); return; }
            
            SetStatus(SessionStatus.Recording);
        }
        
        /// <summary>
        /// Each sample needs a valid heading. A frame where GetHeading fails adds no point, but its
        /// time has already been added to _secondsRecorded.
        /// </summary>
        private void RecordDataPoint()
        {
            var (success, heading) = xrInput.GetHeading();
            
            if(!success)
                return;
            
            var position = new Position(xrInput.GetPosition());
            var direction = new Direction(heading);
            
            // Timestamps use local DateTime.Now, like BeganAt and EndedAt.
            _series.DataPoints.Add(new DataPoint{ OccuredAt = DateTime.Now, position = position, direction = direction});
        }
        
        /// <summary>
        /// Keeps the previous status so listeners get both values. The event fires on every call,
        /// even when the status is unchanged.
        /// </summary>
        private void SetStatus(SessionStatus sessionStatus)
        {
            _previousStatus = _status;
            _status = sessionStatus;
            StatusChanged?.Invoke(this, new StatusChangedArgs {PreviousStatus = _previousStatus, Status = _status});
        }

    }
}
