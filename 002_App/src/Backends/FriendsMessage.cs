/*
 * Parses a friend list payload into a new Friends list on each read: a count, then Id, display
 * name and image URL strings for each friend. WriteData writes nothing, so this type is only read.
 */
using System.Collections.Generic;
using App;
using Core;
namespace Backends {
	
	/**
	 * Класс влодержащий информацию о google+ друзьях
	 */
	public class FriendsMessage : SerializerBase {
		public List<FriendInfo> Friends;

		public FriendsMessage(string data) {
			LoadFromBase64(data);
		}

		protected override void WriteData() {
		}

		protected override void ReadData() {
			Friends = new List<FriendInfo>();
			int count = ReadInt32();
			for (int i = 0; i < count; i++) {
				FriendInfo friend = new FriendInfo();
				friend.Id = ReadString();
				friend.DisplayName = ReadString();
				friend.ImageUrl = ReadString();
				Friends.Add(friend);
			}
		}
	}
}
