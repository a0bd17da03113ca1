// Part of the stand-in for the HRMS web API: the files it links to (event images, documents, payslips, attachments,
// expense statements), kept in memory and served under /files/NAME; a plain PDF writer and a solid-colour PNG writer.
using System.Globalization;
using System.IO.Compression;
using System.Text;

namespace HrmsServer
{
	public static class Files
	{
		public static void MapFiles(Routes r)
		{
			var store = r.Store;
			foreach (var ev in store.S.events)
				foreach (var img in ev.Images)
					store.PutFile(img.Name, Png.Solid(64, 48, img.Color ?? "#888888"));
			foreach (var doc in store.S.documents)
				store.PutFile(doc.FileName, Pdf.Make(doc.DocumentSubject, doc.Content));

			r.App.MapGet("/files/{name}", (string name) =>
			{
				ServedFile f;
				lock (store.Lock) store.Files.TryGetValue(name, out f);
				return f == null ? Results.NotFound() : Results.File(f.Bytes, f.ContentType, name);
			});
		}
	}

	/// <summary>A minimal valid PDF: A4 pages of text lines (Courier, title in Helvetica-Bold) (a title and body lines, 50 lines a page).</summary>
	public static class Pdf
	{
		public static byte[] Make(string title, IEnumerable<string> lines)
		{
			var all = new List<string>(lines ?? Enumerable.Empty<string>());
			var pages = new List<List<string>>();
			for (int i = 0; i < Math.Max(1, all.Count); i += 50) pages.Add(all.Skip(i).Take(50).ToList());

			var objs = new List<string>();
			// 1 catalog, 2 pages, 3 font, 4 bold font, then per page: page object + content stream
			int first = 5;
			var kids = string.Join(" ", pages.Select((p, i) => (first + 2 * i) + " 0 R"));
			objs.Add("<< /Type /Catalog /Pages 2 0 R >>");
			objs.Add("<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>");
			objs.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>");
			objs.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica-Bold /Encoding /WinAnsiEncoding >>");
			for (int i = 0; i < pages.Count; i++)
			{
				var sb = new StringBuilder();
				sb.Append("BT /F2 14 Tf 50 800 Td (").Append(Esc(title)).Append(") Tj ET\n");
				int y = 770;
				foreach (var line in pages[i])
				{
					sb.Append("BT /F1 9 Tf 40 ").Append(y.ToString(CultureInfo.InvariantCulture)).Append(" Td (").Append(Esc(line)).Append(") Tj ET\n");
					y -= 14;
				}
				sb.Append("BT /F1 8 Tf 50 30 Td (Page ").Append(i + 1).Append(" of ").Append(pages.Count).Append(") Tj ET\n");
				string content = sb.ToString();
				objs.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R /F2 4 0 R >> >> /Contents " + (first + 2 * i + 1) + " 0 R >>");
				objs.Add("<< /Length " + Latin1.GetByteCount(content) + " >>\nstream\n" + content + "endstream");
			}

			var ms = new MemoryStream();
			void W(string s) { var b = Latin1.GetBytes(s); ms.Write(b, 0, b.Length); }
			W("%PDF-1.4\n");
			var offsets = new List<long>();
			for (int i = 0; i < objs.Count; i++)
			{
				offsets.Add(ms.Position);
				W((i + 1) + " 0 obj\n" + objs[i] + "\nendobj\n");
			}
			long xref = ms.Position;
			W("xref\n0 " + (objs.Count + 1) + "\n0000000000 65535 f \n");
			foreach (var o in offsets) W(o.ToString("0000000000", CultureInfo.InvariantCulture) + " 00000 n \n");
			W("trailer\n<< /Size " + (objs.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
			return ms.ToArray();
		}

		static readonly Encoding Latin1 = Encoding.Latin1;

		static string Esc(string s)
		{
			var sb = new StringBuilder();
			foreach (char c in s ?? "")
			{
				char ch = c == '\u2013' || c == '\u2014' ? '-' : c == '\u20B9' ? 'R' : c;
				if (ch == '\\' || ch == '(' || ch == ')') sb.Append('\\').Append(ch);
				else if (ch < 32 || ch > 255) sb.Append('?');
				else sb.Append(ch);
			}
			return sb.ToString();
		}
	}

	/// <summary>A solid-colour RGB PNG (stands in for event photos).</summary>
	public static class Png
	{
		public static byte[] Solid(int w, int h, string hex)
		{
			hex = hex.TrimStart('#');
			byte r = Convert.ToByte(hex.Substring(0, 2), 16), g = Convert.ToByte(hex.Substring(2, 2), 16), b = Convert.ToByte(hex.Substring(4, 2), 16);
			var raw = new byte[h * (1 + 3 * w)];
			for (int y = 0; y < h; y++)
			{
				int row = y * (1 + 3 * w);
				raw[row] = 0;
				for (int x = 0; x < w; x++) { raw[row + 1 + 3 * x] = r; raw[row + 2 + 3 * x] = g; raw[row + 3 + 3 * x] = b; }
			}
			byte[] z;
			using (var ms = new MemoryStream())
			{
				using (var zs = new ZLibStream(ms, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
				z = ms.ToArray();
			}
			var outp = new MemoryStream();
			outp.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new byte[13];
			BE(ihdr, 0, w); BE(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 2; ihdr[10] = 0; ihdr[11] = 0; ihdr[12] = 0;
			Chunk(outp, "IHDR", ihdr);
			Chunk(outp, "IDAT", z);
			Chunk(outp, "IEND", new byte[0]);
			return outp.ToArray();
		}

		static void BE(byte[] a, int at, int v) { a[at] = (byte)(v >> 24); a[at + 1] = (byte)(v >> 16); a[at + 2] = (byte)(v >> 8); a[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			var len = new byte[4]; BE(len, 0, data.Length); s.Write(len);
			var td = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type).CopyTo(td, 0); data.CopyTo(td, 4);
			s.Write(td);
			var crc = new byte[4]; BE(crc, 0, (int)Crc(td)); s.Write(crc);
		}

		static uint Crc(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}
	}
}
