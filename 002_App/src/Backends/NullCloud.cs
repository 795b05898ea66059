using System;
using UnityEngine.SocialPlatforms;
using UnityEngine;
using App;
using Tools.CloudSave;
using Core;

namespace Backends
{
	/// <summary>
	/// Keeps nothing. Callbacks run at once, loads always return null, and saves are dropped.
	/// </summary>
	class NullCloud : CloudProvider
	{
		public NullCloud ()
		{
		}
		public override void Initialize(Action b)
		{
			DebugLog.LogDebug("NullCloud::Init()");
			if (b != null)
			{
				b();
			}
		}
		public override void Refresh2(Action b)
		{
			DebugLog.LogDebug("NullCloud::Refresh()");
			if (b != null)
			{
				b();
			}
		}
		public override byte[] LoadValue2(string b)
		{
			DebugLog.LogDebug("NullCloud::LoadValue(" + b + ")");
			return null;
		}
		public override void Commit2(Action b)
		{
			DebugLog.LogDebug("NullCloud::Commit()");
			if (b != null)
			{
				b();
			}
		}
		public override void SaveValue2(string b, byte[] c)
		{
			DebugLog.LogDebug("NullCloud::SaveValue(" + b + ")");
		}
		public override void Clear3()
		{
			DebugLog.LogDebug("NullCloud::Clear()");
		}
	}
}
