/*
 * Loads one or more GPX files, tries GPX 1.1 first and then 1.0, and gathers every timestamped
 * waypoint and track point into a dictionary keyed by local time. The constructor starts the whole
 * pipeline in the background. If no image list is given, assets are queried from the database for
 * the dates the GPX data covers. One result row is then built per image, the track coordinates go
 * to the SetTrackData handler, and each image is matched to the GPX point nearest its time,
 * shifted by adSpan. Saving writes the coordinates of checked rows to their assets and creates a
 * GPX tag for each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Windows;
using System.IO;
using System.Threading.Tasks;
using Days.LrdImageItem;
using Days.LrdGlobalDataName;
using Gpx;

namespace Days.ClientApplication
{
	public class GpxLinkLogic
	{
		public delegate void SetResultListHandler(List<GpxLinkResult> list);
		public SetResultListHandler SetResultListItem;
		public delegate void EndOfSearchHandler();
		public EndOfSearchHandler EndOfSearch;
		public delegate Task SetTrackDataHandler(List<double[]> list);
		public SetTrackDataHandler SetTrackData;
		public GPXAddMapToPropertyHandler GPXAddMapToPropertyLog;
		/// <summary>
		/// Set to true when the asset list was queried from the database, which happens when the
		/// constructor got no list.
		/// </summary>
		internal bool bSearchClip = false;

		private string[] gpxFiles;
		private List<ImageFile> assetList;
		/// <summary>
		/// Holds points keyed by local time; the value is latitude, longitude, point name and
		/// source file path. For a duplicate timestamp, the first point read is kept.
		/// </summary>
		private Dictionary<DateTime, Tuple<double, double, string, string>> dat = new Dictionary<DateTime, Tuple<double, double, string, string>>();
		/// <summary>
		/// Offset added to GPX times before they are compared with image times, and to GPX dates
		/// when assets are queried by date.
		/// </summary>
		public TimeSpan adSpan = new TimeSpan(0);
		private List<GpxLinkResult> resList;
		private List<double[]> datForTrack = new List<double[]>();
		/// <summary>
		/// Holds each calendar date that has at least one GPX point, used to build the date query
		/// for assets.
		/// </summary>
		private Dictionary<DateTime, string> includeDate = new Dictionary<DateTime, string>();
		private List<GpxLinkResult> saveList = new List<GpxLinkResult>();
		private Gpx.gpxType gpx11;
		private gpx gpx1;

		/// <summary>
		/// A null list leaves assetList null, so ReadGpxFile queries the assets itself. ReadGpxFile
		/// is async void, so the constructor returns while parsing still runs on another thread.
		/// </summary>
		public GpxLinkLogic(string[] fname, List<ImageFile> list)
		{
			try
			{
				this.gpxFiles = fname;
				if (list != null)
				{
					this.assetList = list;
				}
				this.ReadGpxFile();
			}
			catch
			{
			}
		}

        public async Task<List<GpxLinkResult>> CreateLinkResList()
        {
            try
            {
                ImageFile imageFile = null;
                var list = new List<GpxLinkResult>();
                // The row is added on the UI thread, and each item is awaited before the next, so
                // rows keep the order of assetList.
                Action<ImageFile> fileAction = n => list.Add(new GpxLinkResult() { imageAsset = n });
                foreach (var item in assetList)
                {
                    imageFile = item;
                    await Application.Current.Dispatcher.BeginInvoke(fileAction, imageFile);
                }
                return list;
            }
            catch { }
            return null;
        }

		private async void ReadGpxFile()
		{
			// Files are parsed off the UI thread. The result list, track data and sync steps then
			// run in sequence, and EndOfSearch fires after all of them, or at once when a file
			// can't be read.
			bool sc2 = await Task.Factory.StartNew<bool>(new Func<bool>(LoadGpxFiles));

            if (sc2 == true)
            {
                if (assetList == null)
                {
                    bSearchClip = true;
                    await GetAssetItems();
                }
                await CreateLinkResListAndSet();
                // Awaiting the outer Task<Task> only waits until SendTrackData hands back its
                // task, not until that task completes.
                await Task.Factory.StartNew<Task>(new Func<Task>(SendTrackData));
                await DataSync(resList);
            }
            if (EndOfSearch != null) EndOfSearch();
		}

		private bool LoadGpxFiles()
		{
			try
			{
				// A file that neither format can read returns false and stops the loop. Points
				// from earlier files stay in dat.
				foreach (var path in gpxFiles)
				{
					List<double> datForTrack_ = new List<double>();

					using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
					{
						bool bGpx11 = false;
						var readerSettings = new XmlReaderSettings() { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };

						// If the file is version 1.1, deserialize to gpx11
						try
						{
							gpx11 = null;
							XmlSerializer xmlSerializer = new XmlSerializer(typeof(gpxType));
							using (var reader = XmlReader.Create(stream, readerSettings))
							{
								gpx11 = (gpxType)xmlSerializer.Deserialize(reader);
							}
							bGpx11 = true;
						}
						catch
						{
						}

						// If the file is version 1.0, deserialize to gpx1
						if (!bGpx11)
						{
							try
							{
								// The 1.1 attempt may have consumed the stream, so it is rewound
								// before the 1.0 deserializer reads it.
								stream.Position = 0;
								gpx1 = null;
								XmlSerializer xmlSerializer = new XmlSerializer(typeof(gpx));
								using (var reader = XmlReader.Create(stream, readerSettings))
								{
									gpx1 = (gpx)xmlSerializer.Deserialize(reader);
								}
								bGpx11 = true;
							}
							catch
							{
							}
						}

						if (!bGpx11) return false;

						stream.Close();

						if (gpx11 != null)
						{
							try
							{
								if (gpx11.wpt != null)
								{
									foreach (var walkPt in gpx11.wpt)
									{
										if (walkPt.time != null)
										{
											var timeUTC = Convert.ToDateTime(walkPt.time);
											var time = timeUTC.ToLocalTime();

											// Convert.ToDateTime then ToLocalTime makes the key
											// local time. The includeDate label records which kind
											// of point first hit that date.
											if (!dat.ContainsKey(time)) dat.Add(time, new Tuple<double, double, string, string>((double)walkPt.lat, (double)walkPt.lon, walkPt.name, path));
											if (!includeDate.ContainsKey(time.Date)) includeDate.Add(time.Date, "wpt11");
										}
									}
								}
							}
							catch
							{
							}

							if (gpx11.trk != null)
							{
								foreach (var track in gpx11.trk)
								{
									if (track.trkseg != null)
									{
										foreach (var trackSeg in track.trkseg)
										{
											if (trackSeg.trkpt != null)
											{
												foreach (var trackPt in trackSeg.trkpt)
												{
													if (trackPt.time != null)
													{
														var timeUTC = Convert.ToDateTime(trackPt.time);
														var time = timeUTC.ToLocalTime();
														if (!dat.ContainsKey(time)) dat.Add(time, new Tuple<double, double, string, string>((double)trackPt.lat, (double)trackPt.lon, trackPt.name, path));
														if (!includeDate.ContainsKey(time.Date)) includeDate.Add(time.Date, "kpt11");

														// Only track points feed the track data, not
														// waypoints, as alternating latitude and longitude
														// values.
														datForTrack_.Add((double)trackPt.lat);
														datForTrack_.Add((double)trackPt.lon);
													}
												}
											}
										}
									}
								}
							}

							// Each file adds one array. For example, two track points give [lat1,
							// lon1, lat2, lon2].
							datForTrack.Add(datForTrack_.ToArray());

							// Skips the 1.0 branch, because gpx11 was reset to null before this
							// file was parsed.
							continue;
						}

						if (gpx1 != null)
						{
							try
							{
								if (gpx1.wpt != null)
								{
									foreach (var walkPt in gpx1.wpt)
									{
										if (walkPt.time != null)
										{
											var timeUTC = Convert.ToDateTime(walkPt.time);
											var time = timeUTC.ToLocalTime();

											if (!dat.ContainsKey(time)) dat.Add(time, new Tuple<double, double, string, string>((double)walkPt.lat, (double)walkPt.lon, walkPt.name, path));
											if (!includeDate.ContainsKey(time.Date)) includeDate.Add(time.Date, "wpt10");
										}
									}
								}
							}
							catch
							{
							}

							if (gpx1.trk != null)
							{
								foreach (var track in gpx1.trk)
								{
									if (track.trkseg != null)
									{
										// In this 1.0 model, the elements of trkseg are read
										// directly as points with time, lat and lon.
										foreach (var trackPt in track.trkseg)
										{
											if (trackPt.time != null)
											{
												var timeUTC = Convert.ToDateTime(trackPt.time);
												var time = timeUTC.ToLocalTime();
												if (!dat.ContainsKey(time)) dat.Add(time, new Tuple<double, double, string, string>((double)trackPt.lat, (double)trackPt.lon, trackPt.name, path));
												if (!includeDate.ContainsKey(time.Date)) includeDate.Add(time.Date, "trk10");

												datForTrack_.Add((double)trackPt.lat);
												datForTrack_.Add((double)trackPt.lon);
											}
										}
									}
								}
							}

							datForTrack.Add(datForTrack_.ToArray());

							continue;
						}

						return false;
					}
				}

				return true;
			}
			catch (IOException)
			{
				return false;
			}
			catch (NullReferenceException)
			{
				return false;
			}
			catch (FileFormatException)
			{
				return false;
			}
		}

		internal async Task<Tuple<double, double, string, string>> getGPXData(DateTime _bt, TimeSpan _ts)
		{
			var ret = Task.Factory.StartNew<Tuple<double, double, string, string>>(FindNearestPoint, new Tuple<DateTime, TimeSpan>(_bt, _ts));
			return await ret;
		}

		/// <summary>
		/// Re-runs the time matching on the current rows, for example after adSpan has changed.
		/// </summary>
		public async Task DataSync()
		{
			await DataSync(resList);
		}

		private async Task DataSync(List<GpxLinkResult> ResList)
		{
			// Runs on the UI thread through the dispatcher, because it sets properties on the
			// result rows.
			Action syncAction = delegate {
				try
				{
					IEnumerable<IndexedDifference<double, int>> collection;
					IndexedDifference<double, int> tmp;
					Tuple<double, double, string, string> item2;
					DateTime item3;
					foreach (var imageGpx in ResList)
					{
						var imageFile = imageGpx.imageAsset;
						if (imageFile.Guid != null)
						{
							// The sequence is lazy and is enumerated by Min, FirstOrDefault and
							// ElementAt. The index stays valid because dat is not changed in
							// between. On a tie, the earlier entry in dictionary order wins.
							collection = dat.Select((p, index) => new IndexedDifference<double, int>(Math.Abs((p.Key + adSpan - imageFile.DTime).TotalSeconds), index));
							var mindif = collection.Min(p2 => p2.dif);
							tmp = collection.FirstOrDefault(p => p.dif == mindif);
							item2 = dat.Values.ElementAt(tmp.index);
							imageGpx.latitude = item2.Item1;
							imageGpx.longitude = item2.Item2;
							imageGpx.name = item2.Item3;
							item3 = dat.Keys.ElementAt(tmp.index);
							imageGpx.gpxDate = item3;
							imageGpx.IsCheckBox = false;
							imageGpx.filePath = string.Empty;
							imageGpx.filePath = item2.Item4;

							// A row is pre-checked only when its nearest point is within 30
							// seconds. For example, with a point at 10:00:00, adSpan of one hour
							// and an image at 11:00:20, the difference is 20 seconds, so the row
							// is checked.
							if (mindif < 30.0)
								imageGpx.IsCheckBox = true;
						}
					}
				}
				catch
				{
				}
			};
			await Application.Current.Dispatcher.BeginInvoke(syncAction);
		}

		internal async Task SaveResultToDB()
		{
			// The UI scheduler is captured here and passed as the state argument, not as the
			// scheduler, so SaveLinkedAssets runs on the thread pool. It receives the scheduler as
			// ts.
			Task<bool> ss4 = await Task.Factory.StartNew<Task<bool>>(new Func<object, Task<bool>>(SaveLinkedAssets), TaskScheduler.FromCurrentSynchronizationContext());

			await Task.Factory.StartNew(new Action<object>(NotifySaved), ss4);
		}

		/// <summary>
		/// Processes only rows that are checked and whose asset resolves. Row properties are read
		/// through getObject with the UI scheduler. A path such as trips/a.gpx gives the tag name
		/// "GPX - a.gpx". Any exception yields false.
		/// </summary>
		private async Task<bool> SaveLinkedAssets(object ts)
		{
			try
			{
				var GD = LrdGlobalData.GetInstance();
				foreach (var imgGpx in resList)
				{
					var obj = await imgGpx.getObject(GpxLinkResult.IsCheckBoxProperty, ts as TaskScheduler);
					var bSel = (bool)obj;
					if (bSel)
					{
						obj = await imgGpx.getObject(GpxLinkResult.imageAssetProperty, ts as TaskScheduler);
						var file = obj as ImageFile;
						var asset = file.GetAsset();
						if (asset != null)
						{
							obj = await imgGpx.getObject(GpxLinkResult.latitudeProperty, ts as TaskScheduler);
							var lat = (double)obj;
							obj = await imgGpx.getObject(GpxLinkResult.longitudeProperty, ts as TaskScheduler);
							var longe = (double)obj;
							asset.SetGpxCoordinate(lat, longe);

							LrdTagID newTagID = null;

							var gpxPath = imgGpx.filePath;
							if (!string.IsNullOrEmpty(gpxPath))
							{
								var gpxPath2 = new FileInfo(gpxPath);
								var tagName = "GPX - " + gpxPath2.Name;
								using (var newTagIDs = new ILrdAssetIDVector())
								{
									newTagIDs.Add(asset.GetID());
									newTagID = GD.DB.CreateTag("GPX", tagName, newTagIDs);
									imgGpx.newTagID = newTagID;
								}
							}

							saveList.Add(imgGpx);
						}
					}
				}
				return true;
			}
			catch { }
			return false;
		}

		private void NotifySaved(object res2)
		{
			try
			{
				// Result blocks this pool thread until saving finishes. A false result, which
				// includes a caught exception, sends no notification.
				var _res = (res2 as Task<bool>).Result;
				if (_res == false) return;

				if (GPXAddMapToPropertyLog != null)
					Application.Current.Dispatcher.BeginInvoke(new Action(() => GPXAddMapToPropertyLog(saveList)));
			}
			catch (InvalidCastException) { }
			catch (NullReferenceException) { }
			catch (ApplicationException) { }
		}

		internal async Task CreateLinkResListAndSet()
		{
			// Replaces resList before the handler sees it, so the later DataSync and save calls
			// work on this same list.
			resList = await CreateLinkResList();

			if (SetResultListItem != null)
				SetResultListItem(resList);
		}

		private async Task SendTrackData()
		{
			// Polls every 100 ms, without a limit, until a track handler has been assigned.
			while (SetTrackData == null)
				await Task.Delay(100);
			await SetTrackData(datForTrack);
        }

		private Tuple<double, double, string, string> FindNearestPoint(object arg)
		{
			var param = arg as Tuple<DateTime, TimeSpan>;
			var dateTime = param.Item1;
			var timeSpan = param.Item2;
			// Uses the same nearest-time search as DataSync, but with the caller's offset instead
			// of adSpan.
			var ret = dat.Select((p, index) => new IndexedDifference<double, int>(Math.Abs((p.Key + timeSpan - dateTime).TotalSeconds), index));
			var mindif = ret.Min(p2 => p2.dif);
			var tmp = ret.FirstOrDefault(p => p.dif == mindif);
			var result = dat.Values.ElementAt(tmp.index);
			return result;
		}

		internal async Task GetAssetItems()
		{
			try
			{
				var GD = LrdGlobalData.GetInstance();
				Func<List<ImageFile>> collectAssets = delegate {
					var list = new List<ImageFile>();
					using (var crtor = GD.DB.GetAssetCriteriaCreator())
					{
						ILrdAssetCriteria criteria = null;
						try
						{
							foreach (var date in includeDate.Keys)
							{
								// Each GPX date is shifted by adSpan and queried as a single-day
								// range.
								DateTime tmp = date + adSpan;
								var crta = crtor.BetweenDate(tmp.Year, tmp.Month, tmp.Day, tmp.Year, tmp.Month, tmp.Day);
								try
								{
									// On the first date, the criterion is copied so that Or has
									// two operands. Later dates are ORed onto the accumulated
									// criterion.
									if (criteria == null) criteria = crta.CreateCopy();
									criteria = crtor.Or(crta, criteria);
								}
								finally
								{
									// The per-day criterion is disposed after Or has combined it.
									if (crta != null) ((IDisposable) crta).Dispose();
								}
							}

							var assetIDs = GD.DB.GetAssetIDs(criteria, ILrdContentDB.AssetStateFilter.NormalMask);
							try
							{
								foreach (LrdAssetID id in assetIDs)
								{
									list.Add(new ImageFile(id, GD.DB));
								}
							}
							finally
							{
								if (assetIDs != null)
								{
									((IDisposable)assetIDs).Dispose();
								}
							}
						}
						catch { }
						finally
						{
							if (criteria != null)
							{
								criteria.Dispose();
							}
						}
					}
					return list;
				};
				// TaskStart wraps the query task, and its result is read as a Tuple whose second
				// item is the asset list.
				var tskNew = GD.TaskStart<List<ImageFile>>(Task.Factory.StartNew<List<ImageFile>>(collectAssets), string.Empty);
				var tuple = await tskNew;
				var me = tuple as Tuple<bool, List<ImageFile>>;
				assetList = me.Item2;
			}
			catch
			{
			}
		}
	}
}
