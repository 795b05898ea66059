/*
 * Stands in as a provider that stores nothing. Each method only logs its name, LoadValue always
 * returns null, and every method that takes a callback invokes it at once. Callers therefore go on
 * as if cloud work finished with no data.
 */
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine;
using App;
using Tools.CloudSave;
using Core;

namespace Backends
{
	class NullCloud : CloudProvider
	{
		public NullCloud ()
		{
		}
		public override void Initialize(Action onDone)
		{
			DebugLog.LogDebug("NullCloud::Init()");
			if (onDone != null)
			{
				onDone();
			}
		}
		public override void Refresh(Action onDone)
		{
			DebugLog.LogDebug("NullCloud::Refresh()");
			if (onDone != null)
			{
				onDone();
			}
		}
		public override byte[] LoadValue(string key)
		{
			DebugLog.LogDebug("NullCloud::LoadValue(" + key + ")");
			return null;
		}
		public override void Commit(Action onDone)
		{
			DebugLog.LogDebug("NullCloud::Commit()");
			if (onDone != null)
			{
				onDone();
			}
		}
		public override void SaveValue(string key, byte[] value)
		{
			DebugLog.LogDebug("NullCloud::SaveValue(" + key + ")");
		}
		public override void Clear()
		{
			DebugLog.LogDebug("NullCloud::Clear()");
		}
	}
}
