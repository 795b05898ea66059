/*
 * Holds achievement records keyed by Id and converts them to and from the serializer's binary
 * form. AchievementsApi sends this form to the native side as Base64, and ApiCallbackHandler
 * parses it back from sync callbacks. ReadData reads the fields in the same order WriteData writes
 * them: a count, then for each entry Id, Title, Unlocked, Steps and Hidden.
 */
using System;
using System.Collections.Generic;
using App;
namespace Backends {
	
	/**
	 * Класс с достижениями
	 */
	public class AchievementList : SerializerBase {
		public readonly Dictionary<string, AchievementEntry> Entries = new Dictionary<string, AchievementEntry>();
		// Конструктор

		public AchievementList() {}
		// Конструктор

		public AchievementList(string data) {
			LoadFromBase64(data);
		}

		public class AchievementEntry {
			public string Id;
			public string Title;
			public bool Unlocked;
			public int Steps;
			public bool Hidden;
			// Конструктор

			public AchievementEntry() {}
		}

		protected override void WriteData() {
			WriteInt32(Entries.Count);
			foreach (KeyValuePair<string, AchievementEntry> entry in Entries) {
				WriteString(entry.Value.Id);
				WriteString(entry.Value.Title);
				// Booleans travel as 32-bit integers, and reading treats any nonzero value as
				// true.
				WriteInt32((!entry.Value.Unlocked) ? 0 : 1);
				WriteInt32(entry.Value.Steps);
				WriteInt32((!entry.Value.Hidden) ? 0 : 1);
			}
		}

		protected override void ReadData() {
			Entries.Clear();
			int count = ReadInt32();
			for (int i = 0; i < count; i++) {
				AchievementEntry entry = new AchievementEntry();
				entry.Id = ReadString();
				entry.Title = ReadString();
				entry.Unlocked = ReadInt32() != 0;
				entry.Steps = ReadInt32();
				entry.Hidden = ReadInt32() != 0;
				// Dictionary.Add throws ArgumentException when two records share an Id, so the
				// payload must carry unique Ids.
				Entries.Add(entry.Id, entry);
			}
		}
	}
}
