// Stand-in for the insurer's web API: the documents it serves, built as minimal one-page PDFs
// that hold the given lines of text.
using System.Text;

namespace InsurerApi
{
    public static class Pdf
    {
        public static byte[] Of(params string[] lines)
        {
            var text = new StringBuilder("BT /F1 12 Tf 50 780 Td 16 TL\n");
            foreach (string line in lines)
            {
                text.Append('(').Append(Escape(line)).Append(") Tj T*\n");
            }
            text.Append("ET");
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "<< /Length " + Latin1(text.ToString()).Length + " >>\nstream\n" + text + "\nendstream"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(Latin1(pdf.ToString()).Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = Latin1(pdf.ToString()).Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
            {
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            }
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Latin1(pdf.ToString());
        }

        static byte[] Latin1(string text) => Encoding.Latin1.GetBytes(text);

        static string Escape(string line) => (line ?? "").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
    }
}
