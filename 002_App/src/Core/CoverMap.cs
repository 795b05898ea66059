/*
 * Stores per-cell cover data for a grid in chunks and packs it to and from bytes. CoverCell holds
 * each cell's flags, quantized height, eight-neighbor wall bits and elevation. CoverMap keeps
 * these in chunk arrays from its grid base class, plus a separate dictionary of GridCell cover
 * modes. LoadFromBytes and SaveToBytes must agree on one six-byte-per-cell layout and on the field
 * keys of the nested DataNode tree. The file also holds StagedDictionary, which layers pending
 * writes over committed ones, and ResizableList, an array-backed list of references with ordered
 * and swap-based removal.
 */
#region

using System;
using System.Collections.Generic;
using App;
using App.Data;
using UnityEngine;

#endregion

namespace Core {
    public struct CoverCell {
        /// <summary>
        /// The four edge-sharing neighbors, each a unit step along one axis.
        /// </summary>
        public static readonly GridPoint[] CardinalOffsets = new[] {
            new GridPoint(0, -1), 
            new GridPoint(-1, 0), 
            new GridPoint(0, 1), 
            new GridPoint(1, 0)
        };

        /// <summary>
        /// All eight surrounding offsets, walking around the center from (0,-1) through (-1,-1);
        /// this order differs from the bit order that GetWallBit uses.
        /// </summary>
        public static readonly GridPoint[] NeighborOffsets = new[] {
            new GridPoint(0, -1), 
            new GridPoint(-1, -1), 
            new GridPoint(-1, 0), 
            new GridPoint(-1, 1), 
            new GridPoint(0, 1), 
            new GridPoint(1, 1), 
            new GridPoint(1, 0), 
            new GridPoint(1, -1)
        };

        public bool hasCover;
        public bool hasHeight;
        public float height;
        /// <summary>
        /// One bit per neighbor offset, numbered 0 to 7 by GetWallBit, so the mask fits in the
        /// single byte that SaveToBytes writes.
        /// </summary>
        public int wallMask;
        public ushort elevation;
        public GridPoint position;

        public bool HasWall(GridPoint q) {
            // Only the eight neighbor offsets pass; out-of-range offsets and the center read as no
            // wall.
            if (q.X < -1 || q.X > 1 || q.Y < -1 || q.Y > 1 || (q.X == 0 && q.Y == 0)) {
                return false;
            }

            int r = GetWallBit(q);
            return (wallMask & 1<<r) != 0;
        }

        /// <summary>
        /// No range check; callers must pass one of the eight neighbor offsets, because GetWallBit
        /// turns any other offset into some bit index too.
        /// </summary>
        public bool HasWallUnchecked(GridPoint q) {
            int r = GetWallBit(q);
            return (wallMask & 1<<r) != 0;
        }

        public void SetWall(GridPoint q, bool blocked) {
            if (q.X < -1 || q.X > 1 || q.Y < -1 || q.Y > 1 || (q.X == 0 && q.Y == 0)) {
                return;
            }

            int r = 1<<GetWallBit(q);
            // Sets or clears only that neighbor's bit and leaves the others unchanged.
            wallMask = blocked ? wallMask | r : wallMask & ~r;
        }

        /// <summary>
        /// Numbers neighbors row by row: Y = -1 gives 0..2 from X+1; Y = 0 gives 3 for X = -1 and 4
        /// otherwise; any other Y gives 5..7 from X+6. Example: (1,1) is bit 7 and (-1,0) is bit 3.
        /// </summary>
        private static int GetWallBit(GridPoint q) {
            switch (q.Y) {
                case - 1:
                    return q.X + 1;

                case 0:
                    return q.X == -1 ? 3 : 4;

                default:
                    return q.X + 6;
            }
        }

        /// <summary>
        /// Yields the perimeter of the inclusive rectangle, with q1 as the min corner and q2 as the
        /// max. The first loop walks both rows with their corners and the second both columns
        /// without them. The equality checks stop a one-row or one-column rectangle from yielding
        /// cells twice. Example: (0,0) to (2,2) gives 6 row cells, then (0,1) and (2,1), 8 in all;
        /// (0,0) to (2,0) gives 3.
        /// </summary>
        public static IEnumerable<GridPoint> EnumerateBorder(GridPoint q1, GridPoint q2) {
            for (int i = q1.X; i <= q2.X; i++) {
                yield return new GridPoint(i, q1.Y);
                if (q1.Y != q2.Y) {
                    yield return new GridPoint(i, q2.Y);
                }
            }

            for (int j = q1.Y + 1; j < q2.Y; j++) {
                yield return new GridPoint(q1.X, j);
                if (q1.X != q2.X) {
                    yield return new GridPoint(q2.X, j);
                }
            }
        }

        /// <summary>
        /// Yields every cell of the inclusive rectangle, x in the outer loop; yields nothing if min
        /// exceeds max on either axis.
        /// </summary>
        public static IEnumerable<GridPoint> EnumerateArea(GridPoint min, GridPoint max) {
            for (int x = min.X; x <= max.X; x++) {
                for (int y = min.Y; y <= max.Y; y++) {
                    yield return new GridPoint(x, y);
                }
            }
        }
    }

    public class CoverMap : ChunkedGrid<CoverCell> {
        /// <summary>
        /// Cover modes per cell, kept apart from the chunk arrays and saved as the "Covers" child
        /// node.
        /// </summary>
        private Dictionary<GridPoint, GridCell> covers = new Dictionary<GridPoint, GridCell>();

        /// <summary>
        /// Bounds, in cell coordinates, of loaded cells that carry the height flag. They start
        /// inverted so the first such cell sets all four, and LoadFromBytes only widens them.
        /// </summary>
        public int MinX = int.MaxValue;
        public int MaxX = int.MinValue;
        public int MinZ = int.MaxValue;
        public int MaxZ = int.MinValue;

        public CoverMap()
            : base(
                10, 
                new Dictionary<GridPoint, CoverCell[,]>()) {}

        public Dictionary<GridPoint, GridCell> GetCovers() {
            return covers;
        }

        public void SetCovers(Dictionary<GridPoint, GridCell> value) {
            covers = value;
        }

        public override void Clear() {
            base.Clear();
            GetCovers().Clear();
        }

        public void LoadFromBytes(byte[] bytes) {
            // Chunks are dropped before parsing, so a failed parse leaves an empty grid while the
            // cover dictionary keeps its old contents.
            base.GetChunks().Clear();
            int count = base.GetChunkSize();
            DataNode packed = DataNode.Deserialize(bytes);
            if (packed == null) {
                return;
            }

            // Each child node is one chunk: "i" and "j" give its chunk coordinates, "Min" and
            // "Max" its height range, and Blob its cells at six bytes each, x outer and y inner.
            using (IEnumerator<DataNode> enumerator = NodeExtensions.GetNodes(packed).GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    DataNode entry = enumerator.Current;
                    if (entry == null) {
                        continue;
                    }

                    var position = new GridPoint(entry.IntFields["i"], entry.IntFields["j"]);
                    var entryMap = new CoverCell[count, count];
                    base.GetChunks()[position] = entryMap;
                    float minHeight = entry.FloatFields["Min"];
                    float maxHeight = entry.FloatFields["Max"];
                    byte[] bytesEntry = entry.Blob;
                    int bytePtr = 0;
                    for (int x = 0; x < count; x++) {
                        for (int y = 0; y < count; y++) {
                            var cell = default(CoverCell);
                            // Flag byte: bit 0 marks cover, bit 1 marks height.
                            cell.hasCover = (bytesEntry[bytePtr] & 1) != 0;
                            cell.hasHeight = (bytesEntry[bytePtr] & 2) != 0;
                            if (cell.hasHeight) {
                                // Cell coordinates are chunk coordinates times the chunk size plus
                                // the local index; chunk (2,-1) with size 10 and local (3,4) gives
                                // cell (23,-6).
                                int cellX = position.X*count + x;
                                int cellZ = position.Y * count + y;
                                MinX = Mathf.Min(MinX, cellX);
                                MaxX = Mathf.Max(MaxX, cellX);
                                MinZ = Mathf.Min(MinZ, cellZ);
                                MaxZ = Mathf.Max(MaxZ, cellZ);
                            }

                            if (cell.hasCover) {
                                // Bytes 1 and 2 are a big-endian 16-bit fraction of the chunk's
                                // height range. Example: Min 2, Max 4 and bytes 0x80, 0x00 give
                                // 32768, so the height is 2 + 2·32768/65535, just over 3.
                                cell.height = minHeight +
                                          (maxHeight - minHeight)*(bytesEntry[bytePtr + 1]<<8 | bytesEntry[bytePtr + 2])/
                                          65535f;
                                // Byte 3 is the wall mask, and bytes 4 and 5 are a big-endian
                                // elevation.
                                cell.wallMask = bytesEntry[bytePtr + 3];
                                cell.elevation = (ushort)(bytesEntry[bytePtr + 4]<<8 | bytesEntry[bytePtr + 5]);
                            }

                            // Cells without cover keep the default zero height, wall mask and
                            // elevation.
                            entryMap[x, y] = cell;
                            bytePtr += 6;
                        }
                    }
                }
            }

            // Cover modes come from the "Covers" child and replace the current dictionary.
            covers = FromSerializable(NodeExtensions.GetNode(packed, "Covers"));
        }

        public byte[] SaveToBytes() {
            int count = base.GetChunkSize();
            var packed = new DataNode();
            using (Dictionary<GridPoint, CoverCell[,]>.Enumerator enumerator = base.GetChunks().GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    KeyValuePair<GridPoint, CoverCell[,]> pair = enumerator.Current;
                    DataNode entry = packed.AddChild();
                    entry.IntFields["i"] = pair.Key.X;
                    entry.IntFields["j"] = pair.Key.Y;
                    CoverCell[,] set = pair.Value;
                    // The height range spans only cells with cover; a chunk with none keeps 0 for
                    // both ends.
                    float minHeight = 0;
                    float maxHeight = 0;
                    bool noCells = true;
                    for (int x = 0; x < count; x++) {
                        for (int y = 0; y < count; y++) {
                            if (!set[x, y].hasCover) {
                                continue;
                            }

                            float cellHeight = set[x, y].height;
                            if (noCells) {
                                minHeight = cellHeight;
                                maxHeight = cellHeight;
                                noCells = false;
                            } else {
                                if (minHeight > cellHeight) {
                                    minHeight = cellHeight;
                                }

                                if (maxHeight < cellHeight) {
                                    maxHeight = cellHeight;
                                }
                            }
                        }
                    }

                    // Widening a flat range to at least 0.01 keeps the divisor below nonzero. If
                    // every cover cell is at 3.0, the range becomes 3.0 to 3.01, each cell encodes
                    // 0 and loads back as 3.0.
                    if (maxHeight < minHeight + 0.01f) {
                        maxHeight = minHeight + 0.01f;
                    }

                    entry.FloatFields["Min"] = minHeight;
                    entry.FloatFields["Max"] = maxHeight;
                    // Six bytes per cell, in the same x-outer, y-inner order that LoadFromBytes
                    // reads. Cells without cover get only the flag byte and leave the other five
                    // at zero.
                    var bytesEntry = new byte[count * count * 6];
                    entry.Blob = bytesEntry;
                    int bytePtr = 0;
                    for (int x2 = 0; x2 < count; x2++) {
                        for (int y2 = 0; y2 < count; y2++) {
                            CoverCell cell = set[x2, y2];
                            bytesEntry[bytePtr] = (byte)((!cell.hasCover ? 0 : 1) | (!cell.hasHeight ? 0 : 2));
                            if (cell.hasCover) {
                                float height = set[x2, y2].height;
                                // Truncates the height to a 16-bit fraction of the range. Example:
                                // range 0 to 10 and height 2.5 give 16383.75, stored as 16383
                                // (0x3F, 0xFF), which loads back as about 2.4999. The clamp keeps
                                // float rounding within 0..65535.
                                int ratio = (int)((height - minHeight)*65535f/(maxHeight - minHeight));
                                if (ratio < 0) {
                                    ratio = 0;
                                } else if (ratio > 65535) {
                                    ratio = 65535;
                                }

                                var codedHeight = (ushort)ratio;
                                bytesEntry[bytePtr + 1] = (byte)(codedHeight >> 8);
                                bytesEntry[bytePtr + 2] = (byte)(codedHeight & 255);
                                // Wall mask and elevation are written for every cell that has
                                // cover, which is what loading reads.
                                bytesEntry[bytePtr + 3] = (byte)cell.wallMask;
                                bytesEntry[bytePtr + 4] = (byte)(cell.elevation >> 8);
                                bytesEntry[bytePtr + 5] = (byte)(cell.elevation & 255);
                            }

                            bytePtr += 6;
                        }
                    }
                }
            }

            // Cover modes are saved beside the chunk children under "Covers", where LoadFromBytes
            // reads them back.
            packed.NodeFields["Covers"] = ToSerializable(covers);
            return DataNode.Serialize(packed);
        }

        /// <summary>
        /// A null dictionary yields an empty node. Each entry stores its key as "x" and "z" and
        /// each of its four modes as an int, with -1 meaning no mode.
        /// </summary>
        public static DataNode ToSerializable(Dictionary<GridPoint, GridCell> covers) {
            var packed = new DataNode();
            if (covers == null) {
                return packed;
            }

            using (Dictionary<GridPoint, GridCell>.Enumerator enumerator = covers.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    KeyValuePair<GridPoint, GridCell> pair = enumerator.Current;
                    GridPoint q = pair.Key;
                    GridCell cover = pair.Value;
                    DataNode entry = packed.AddChild();
                    entry.IntFields["x"] = q.X;
                    entry.IntFields["z"] = q.Y;
                    entry.IntFields["LeftCover"] = cover.LeftMode.HasValue ? (int)cover.LeftMode.Value : -1;
                    // BackMode is stored under "TopCover" and ForwardMode under "BottomCover";
                    // FromSerializable uses the same pairing, so both must change together.
                    entry.IntFields["TopCover"] = cover.BackMode.HasValue ? (int)cover.BackMode.Value : -1;
                    entry.IntFields["RightCover"] = cover.RightMode.HasValue ? (int)cover.RightMode.Value : -1;
                    entry.IntFields["BottomCover"] = cover.ForwardMode.HasValue ? (int)cover.ForwardMode.Value : -1;
                }
            }

            return packed;
        }

        /// <summary>
        /// Rebuilds each GridCell from its fields and keys it by its own "x" and "z"; if two
        /// entries share coordinates, the later one wins.
        /// </summary>
        public static Dictionary<GridPoint, GridCell> FromSerializable(DataNode packed) {
            var covers = new Dictionary<GridPoint, GridCell>();
            using (IEnumerator<DataNode> enumerator = NodeExtensions.GetNodes(packed).GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    DataNode entry = enumerator.Current;
                    GridCell cover = default(GridCell);
                    cover.CellX = NodeExtensions.GetInt(entry, "x");
                    cover.CellZ = NodeExtensions.GetInt(entry, "z");
                    cover.LeftMode = ToCoverMode(NodeExtensions.GetInt(entry, "LeftCover"));
                    cover.BackMode = ToCoverMode(NodeExtensions.GetInt(entry, "TopCover"));
                    cover.RightMode = ToCoverMode(NodeExtensions.GetInt(entry, "RightCover"));
                    cover.ForwardMode = ToCoverMode(NodeExtensions.GetInt(entry, "BottomCover"));
                    covers[new GridPoint(cover.CellX, cover.CellZ)] = cover;
                }
            }

            return covers;
        }

        private static CoverMode? ToCoverMode(int value) {
            // -1 maps to no mode; any other integer is cast straight to CoverMode.
            return value != - 1 ? new CoverMode?((CoverMode)value) : new CoverMode?();
        }

        /// <summary>
        /// CellX and CellZ are always set from q. IsMarked is set true only when q has a stored
        /// entry; otherwise the result is the default GridCell with only its coordinates filled.
        /// </summary>
        public GridCell GetCoverAt(GridPoint q) {
            GridCell cover;
            if (covers.TryGetValue(q, out cover)) {
                cover.IsMarked = true;
            }

            cover.CellX = q.X;
            cover.CellZ = q.Y;
            return cover;
        }
    }

    /// <summary>
    /// Layers pending writes over a committed set. Reads check staged first, writes go only to
    /// staged, and Commit turns the staged set into the new committed set.
    /// </summary>
    public class StagedDictionary<T0, T1> {
        private Dictionary<T0, T1> staged = new Dictionary<T0, T1>();
        private Dictionary<T0, T1> committed = new Dictionary<T0, T1>();

        /// <summary>
        /// Both dictionaries are adopted rather than copied, so the caller's instances see every
        /// change, including ClearAll.
        /// </summary>
        public StagedDictionary(Dictionary<T0, T1> session, Dictionary<T0, T1> commited) {
            staged = session;
            committed = commited;
        }

        public void Commit() {
            // Committed is emptied before the copy, so keys committed earlier but not written
            // since are dropped. Example: committed {a:1}, then set b = 2; Commit leaves committed
            // {b:2} and staged empty.
            committed.Clear();
            using (Dictionary<T0, T1>.Enumerator enumerator = staged.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    KeyValuePair<T0, T1> pair = enumerator.Current;
                    committed[pair.Key] = pair.Value;
                }
            }

            staged.Clear();
        }

        public T1 this[T0 k] {
            get {
                T1 val;
                val = default(T1);
                // A key missing from both dictionaries returns default(T1).
                if (!staged.TryGetValue(k, out val)) {
                    committed.TryGetValue(k, out val);
                }

                return val;
            }
            set {
                // Removing the committed entry keeps a key from sitting in both dictionaries after
                // a write.
                committed.Remove(k);
                staged[k] = value;
            }
        }

        /// <summary>
        /// Both entry properties expose the live dictionaries, not snapshots.
        /// </summary>
        public IEnumerable<KeyValuePair<T0, T1>> CommittedEntries {
            get {
                return committed;
            }
        }

        public IEnumerable<KeyValuePair<T0, T1>> StagedEntries {
            get {
                return staged;
            }
        }

        public void ClearAll() {
            staged.Clear();
            committed.Clear();
        }
    }

    /// <summary>
    /// Array-backed list of references with a public count. The removal methods null vacated slots,
    /// so slots from count upward hold no dropped items.
    /// </summary>
    internal class ResizableList<T0> where T0 : class {
        public T0[] items;
        public int count = 0;

        /// <summary>
        /// Reads and writes go straight to the array, checked only against its length, not against
        /// count.
        /// </summary>
        public T0 this[int index] {
            get {
                return items[index];
            }
            set {
                items[index] = value;
            }
        }

        private void Grow() {
            // Starts at 32 slots and doubles, so capacities run 32, 64, 128. The whole old array
            // is copied because every slot below count is in use when growth happens.
            var tmpBuf = items == null ? new T0[32] : new T0[Mathf.Max(items.Length << 1, 32)];
            if (items != null && count > 0) {
                items.CopyTo(tmpBuf, 0);
            }

            items = tmpBuf;
        }

        /// <summary>
        /// Keeps the array for reuse and nulls only the used slots; Release drops the array itself.
        /// </summary>
        public void ClearItems() {
            if (items != null) {
                Array.Clear(items, 0, count);
            }

            count = 0;
        }

        public void Release() {
            count = 0;
            items = null;
        }

        public void Add(T0 item) {
            if (items == null || count == items.Length) {
                Grow();
            }

            items[count++] = item;
        }

        /// <summary>
        /// Returns null when empty and nulls the vacated slot.
        /// </summary>
        public T0 Pop() {
            T0 result = null;
            if (count > 0) {
                count--;
                result = items[count];
                items[count] = null;
            }

            return result;
        }

        public void Insert(int index, T0 item) {
            if (items == null || count == items.Length) {
                Grow();
            }

            // An index at or past count appends at the end instead of leaving a gap.
            if (index < count) {
                // Shifts from the end downward so no item is overwritten before it moves.
                for (int i = count; i > index; i--) {
                    items[i] = items[i - 1];
                }

                items[index] = item;
                count++;
            } else {
                Add(item);
            }
        }

        /// <summary>
        /// Compares with ==, which for a class-constrained type argument is reference identity, so
        /// an equal but distinct object is not found.
        /// </summary>
        public bool Contains(T0 item) {
            if (items != null) {
                for (int i = 0; i < count; i++) {
                    if (items[i] == item) {
                        return true;
                    }
                }
            }

            return false;
        }

        public int IndexOf(T0 item) {
            if (items != null) {
                for (int i = 0; i < count; i++) {
                    if (items[i] == item) {
                        return i;
                    }
                }
            }

            return - 1;
        }

        /// <summary>
        /// Removes the first match and shifts later items left, keeping their order at O(n) cost.
        /// </summary>
        public bool Remove(T0 item) {
            if (items != null) {
                for (int i = 0; i < count; i++) {
                    if (items[i] == item) {
                        count--;
                        items[i] = null;
                        for (int j = i; j < count; j++) {
                            items[j] = items[j + 1];
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Moves the last item into the hole instead of shifting, in constant time after the
        /// search: removing B from [A,B,C,D] leaves [A,D,C].
        /// </summary>
        public bool RemoveUnordered(T0 item) {
            if (items != null) {
                for (int i = 0; i < count; i++) {
                    if (items[i] != item) {
                        continue;
                    }

                    count--;
                    items[i] = items[count];
                    items[count] = null;
                    return true;
                }
            }

            return false;
        }

        public bool RemoveAtUnordered(int index) {
            if (items != null && index < count) {
                count--;
                items[index] = items[count];
                items[count] = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Like RemoveAtUnordered but returns the removed item, or null when index is not below
        /// count.
        /// </summary>
        public T0 TakeAtUnordered(int index) {
            if (items != null && index < count) {
                count--;
                T0 result = items[index];
                items[index] = items[count];
                items[count] = null;
                return result;
            }

            return null;
        }

        public bool RemoveAt(int index) {
            if (items != null && index < count) {
                count--;
                items[index] = null;
                for (int i = index; i < count; i++) {
                    items[i] = items[i + 1];
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Ordered counterpart of TakeAtUnordered: later items shift left, keeping their order.
        /// </summary>
        public T0 TakeAt(int index) {
            if (items != null && index < count) {
                count--;
                T0 result = items[index];
                items[index] = null;
                for (int i = index; i < count; i++) {
                    items[i] = items[i + 1];
                }

                return result;
            }

            return null;
        }
    }
}
