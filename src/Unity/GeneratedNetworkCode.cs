/*
 * Static helpers that put int, string, boolean and Card arrays onto a UNet NetworkWriter and take
 * them back off a NetworkReader. Every array is laid out as a ushort count followed by its
 * elements, and every reader reads the count before allocating, so the writer and reader for a
 * type must keep the same layout. A null array goes out as count 0 and comes back as an empty
 * array, never null. Cards travel as a fixed run of their fields, shared by the single-card and
 * array helpers.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Unity
{
	public class GeneratedNetworkCode
	{
		/// <summary>
		/// Each int is cast to uint and written packed. The count keeps only the low 16 bits of
		/// Length, so an array of 65536 ints writes count 0 and no elements, and one of 65537
		/// writes count 1 and only the first element.
		/// </summary>
		public static void _WriteArrayInt32_None(NetworkWriter writer, int[] value)
		{
			// Null and empty arrays produce the same bytes, so the reader cannot tell them apart.
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = 0; i < count; i += 1)
			{
				writer.WritePackedUInt32((uint)value[i]);
			}
		}

		public static void _WriteArrayString_None(NetworkWriter writer, string[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = 0; i < count; i += 1)
			{
				writer.Write(value[i]);
			}
		}

		public static int[] _ReadArrayInt32_None(NetworkReader reader)
		{
			ushort count = reader.ReadUInt16();
			if (count == 0)
			{
				return new int[0];
			}
			int[] array = new int[count];
			for (ushort i = 0; i < count; i += 1)
			{
				// Casting back to int undoes the writer's cast: -1 goes out as 4294967295 and
				// returns as -1.
				array[i] = (int)reader.ReadPackedUInt32();
			}
			return array;
		}

		public static string[] _ReadArrayString_None(NetworkReader reader)
		{
			ushort count = reader.ReadUInt16();
			if (count == 0)
			{
				return new string[0];
			}
			string[] array = new string[count];
			for (ushort i = 0; i < count; i += 1)
			{
				array[i] = reader.ReadString();
			}
			return array;
		}

		/// <summary>
		/// The field order here is the wire format: _ReadCard_None reads the same fields in the
		/// same order, so any field added, removed or moved must change both methods, or every
		/// later value is misread.
		/// </summary>
		public static void _WriteCard_None(NetworkWriter writer, Card value)
		{
			writer.WritePackedUInt32((uint)value.id);
			writer.Write(value.rank);
			writer.Write(value.suit);
			writer.Write(value.index);
			writer.WritePackedUInt32((uint)value.point);
			writer.Write(value.value);
			writer.Write(value.rule);
			writer.WritePackedUInt32((uint)value.ruleParameter);
			writer.Write(value.anyNext);
			writer.Write(value.wildcard);
			writer.WritePackedUInt32((uint)value.scoreIfLastCard);
			writer.Write(value.scoreRule);
			writer.WritePackedUInt32((uint)value.scoreRuleParameter);
		}

		public static void _WriteArrayCard_None(NetworkWriter writer, Card[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = 0; i < count; i += 1)
			{
				GeneratedNetworkCode._WriteCard_None(writer, value[i]);
			}
		}

		/// <summary>
		/// Initializer assignments run in the order written, which keeps these reads lined up with
		/// the writer.
		/// </summary>
		public static Card _ReadCard_None(NetworkReader reader)
		{
			return new Card
			{
				id = (int)reader.ReadPackedUInt32(),
				rank = reader.ReadString(),
				suit = reader.ReadString(),
				index = reader.ReadString(),
				point = (int)reader.ReadPackedUInt32(),
				value = reader.ReadSingle(),
				rule = reader.ReadString(),
				ruleParameter = (int)reader.ReadPackedUInt32(),
				anyNext = reader.ReadBoolean(),
				wildcard = reader.ReadBoolean(),
				scoreIfLastCard = (int)reader.ReadPackedUInt32(),
				scoreRule = reader.ReadString(),
				scoreRuleParameter = (int)reader.ReadPackedUInt32()
			};
		}

		public static Card[] _ReadArrayCard_None(NetworkReader reader)
		{
			ushort count = reader.ReadUInt16();
			if (count == 0)
			{
				return new Card[0];
			}
			Card[] array = new Card[count];
			for (ushort i = 0; i < count; i += 1)
			{
				array[i] = GeneratedNetworkCode._ReadCard_None(reader);
			}
			return array;
		}

		/// <summary>
		/// Writes the same bytes as _WriteArrayInt32_None, as do Copy2 and Copy3, so
		/// _ReadArrayInt32_None reads all of them.
		/// </summary>
		public static void _WriteArrayInt32_Copy1(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = 0; i < count; i += 1)
			{
				writer.WritePackedUInt32((uint)value[i]);
			}
		}

		public static void _WriteArrayInt32_Copy2(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = 0; i < count; i += 1)
			{
				writer.WritePackedUInt32((uint)value[i]);
			}
		}

		public static void _WriteArrayInt32_Copy3(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = 0; i < count; i += 1)
			{
				writer.WritePackedUInt32((uint)value[i]);
			}
		}

		/// <summary>
		/// One boolean per element after the count, the layout _ReadArrayBoolean_None expects;
		/// _WriteArrayBoolean_Copy1 matches it.
		/// </summary>
		public static void _WriteArrayBoolean_None(NetworkWriter writer, bool[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = 0; i < count; i += 1)
			{
				writer.Write(value[i]);
			}
		}

		public static void _WriteArrayBoolean_Copy1(NetworkWriter writer, bool[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort i = 0; i < count; i += 1)
			{
				writer.Write(value[i]);
			}
		}

		public static bool[] _ReadArrayBoolean_None(NetworkReader reader)
		{
			ushort count = reader.ReadUInt16();
			if (count == 0)
			{
				return new bool[0];
			}
			bool[] array = new bool[count];
			for (ushort i = 0; i < count; i += 1)
			{
				array[i] = reader.ReadBoolean();
			}
			return array;
		}
	}
}
