// Stand-in for the ad service (UnityEngine.Advertisements): no ad is shown; a rewarded placement is ready
// once the service is initialized, and showing it answers with the stand-in's next result, Finished unless
// a test sets Skipped or Failed. The consent metadata handed in is kept for the tests to read.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed, Skipped, Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public class MetaData
	{
		public readonly string category;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public MetaData(string category)
		{
			this.category = category;
		}

		public void Set(string key, string value) => values[key] = value;
		public object Get(string key) => values.TryGetValue(key, out object v) ? v : null;
	}

	public static class Advertisement
	{
		static readonly Dictionary<string, MetaData> Kept = new Dictionary<string, MetaData>();
		public static bool isInitialized { get; set; }
		public static ShowResult NextResult = ShowResult.Finished;

		public static void Initialize(string gameId, bool testMode) => isInitialized = true;
		public static bool IsReady(string placementId) => isInitialized;
		public static void SetMetaData(MetaData metaData) => Kept[metaData.category] = metaData;

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Engine.Log("Ad shown: " + placementId + " (" + NextResult + ")");
			showOptions?.resultCallback?.Invoke(NextResult);
		}

		// The stand-in's own: the metadata last handed in for a category.
		public static MetaData GetMetaData(string category) => Kept.TryGetValue(category, out MetaData m) ? m : null;

		internal static void Reset()
		{
			Kept.Clear();
			isInitialized = false;
			NextResult = ShowResult.Finished;
		}
	}
}
