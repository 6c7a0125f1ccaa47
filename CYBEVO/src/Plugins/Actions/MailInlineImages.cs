using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace CYBEVO.Plugins.Actions;

/// <summary>An image embedded in an outgoing mail body: its Content-ID plus its bytes, whether the bytes came
/// from a local file or a base64 data: URL.</summary>
internal sealed record InlineImage(string ContentId,string FileName,string ContentType,byte[] Content,string? Path);

/// <summary>
/// Lets an Email.Send body reference pictures the way HTML email always has: the picture rides along inside
/// the message (CID part) and the message references it by Content-ID, so it offers no link for the
/// recipient's client to fetch. A local file path becomes an embedded attachment, and a data: URL becomes the same
/// attachment without the separate file on disk.
/// </summary>
internal sealed class MailInlineImages
{
	/// <summary>The images found, in order of first occurrence. Equal sources share one Content-ID.</summary>
	public List<InlineImage> Images { get; } = new();

	/// <summary>Why a reference was left alone rather than embedded. One line per reference.</summary>
	public List<string> Warnings { get; } = new();

	/// <summary>The folder whose files `src=` paths are relative to: that of the HTML file when the body "is A
	/// *.HTML,HTM file name and path", otherwise null.</summary>
	public static string? FolderOf(string? input)
	{
		if (string.IsNullOrWhiteSpace(input)) return null;
		var value = input.Trim().Trim('"');
		// A body that is markup or spans lines is HTML text, so relative src paths have no base
		// folder.
		if (value.IndexOfAny(new[] { '\r', '\n', '<' }) >= 0) return null;               // markup or a continued paragraph, not a path
		try
		{
			return File.Exists(value) ? Path.GetDirectoryName(Path.GetFullPath(value)) : null;
		}
		catch (Exception) { return null; }                                         // not a usable path
	}

	/// <summary>The body with every recognised `src` picture pointed at an embedded part. References that are not
	/// pictures, are remote, or data: URLs that cannot be decoded are left as written.</summary>
	public string Embed(string html, string? baseFolder)
	{
		if (string.IsNullOrEmpty(html)) return html ?? "";

		// Only the first src attribute of each img or v:imagedata tag is rewritten; the lookbehind
		// keeps names like data-src from matching.
		return ImageTag.Replace(html, tag => SrcAttribute.Replace(tag.Value,src =>
		{
			var source = WebUtility.HtmlDecode(src.Groups["v"].Value).Trim();            // `&amp;` inside a query string is `&` for the file system
			var id = ContentIdFor(source,baseFolder);
			// References that get no Content-ID keep their original attribute text, quotes
			// included.
			return id is null ? src.Value : "src=\"cid:" + id + "\"";
		},1));                                                                         // the first src of a tag is the picture; the rest are attribute noise
	}

	private readonly Dictionary<string,string> _contentIds = new(StringComparer.OrdinalIgnoreCase);

	/// <summary>The Content-ID for a reference, shared by references to the same content. null when the reference
	/// names no local content.</summary>
	private string? ContentIdFor(string source,string? baseFolder)
	{
		if (source.Length == 0) return null;

		// Lookup by the raw text first, so repeated data: URLs and repeated spellings reuse one
		// part without reading the file again.
		if (_contentIds.TryGetValue(source,out var existing)) return existing;

		var inline = DataUrl.Match(source);
		if (inline.Success)
		{
			try
			{
				var mediaType = inline.Groups["type"].Value.ToLowerInvariant();
				// Data may be percent-encoded inside the attribute, so it is unescaped before
				// base64 decoding.
				var bytes = Convert.FromBase64String(Uri.UnescapeDataString(inline.Groups["data"].Value).Trim());
				return Add(source,"image" + ExtensionOf(mediaType),mediaType,bytes,path: null);
			}
			catch (FormatException) { return null; }                                     // not base64, so there are no bytes to attach
		}

		// Without a base folder only data: URLs can be embedded; file paths are left as written.
		if (baseFolder is null) return null;

		var path = LocalPath(source,baseFolder);
		if (path is null) return null;
		// The second lookup by full path lets "a.png" and its absolute spelling share one part.
		if (_contentIds.TryGetValue(path,out existing)) return existing;               // the file, spelled absolute or relative to here, is one image

		// The extension decides the content type, so a picture with an unlisted extension is not
		// embedded.
		if (!ContentTypes.TryGetValue(Path.GetExtension(path),out var contentType))
		{
			Warnings.Add($"Image \"{source}\" is not a picture file (png, jpg, gif, bmp, webp, svg, tif, ico); it was not embedded.");
			return null;
		}

		try
		{
			if (!File.Exists(path))
			{
				Warnings.Add($"Image \"{source}\" was not found ({path}); the mail shows an empty picture there.");
				return null;
			}
			return Add(path,Path.GetFileName(path),contentType,File.ReadAllBytes(path),path);
		}
		catch (Exception error) when (error is IOException or UnauthorizedAccessException)
		{
			Warnings.Add($"Image \"{source}\" could not be read ({error.Message}); the mail shows an empty picture there.");
			return null;
		}
	}

	/// <summary>The disk path a reference names, or null when it names no local file
	/// (another URL scheme, or a remote `//` reference).</summary>
	private static string? LocalPath(string source,string baseFolder)
	{
		try
		{
			string path;
			if (source.StartsWith("file:",StringComparison.OrdinalIgnoreCase)) path = new Uri(source).LocalPath;  // percent-encoding and drive letters
			else
			{
				if (source.StartsWith("//",StringComparison.Ordinal) || Scheme.IsMatch(source)) return null;       // http:, a data: URL that would not decode above nor live on disk
				// Relative paths are unescaped and have environment variables expanded, so "%20"
				// and "%TEMP%" both resolve.
				path = Environment.ExpandEnvironmentVariables(Uri.UnescapeDataString(source));
			}
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) path = path.Replace('\\','/');   // off Windows a backslash is no path separator
			return Path.GetFullPath(path,baseFolder);                                  // an absolute path replaces the base
		}
		catch (Exception error) when (error is ArgumentException or UriFormatException or NotSupportedException or PathTooLongException)
		{
			return null;
		}
	}

	private string Add(string key,string fileName,string contentType,byte[] content,string? path)
	{
		// A fresh GUID per image keeps Content-IDs unique within the message.
		var id = $"{Guid.NewGuid():N}@cybevo";
		Images.Add(new InlineImage(id,fileName,contentType,content,path));
		_contentIds[key] = id;
		return id;
	}

	private static string ExtensionOf(string contentType)
	{
		// The first matching extension wins, so image/jpeg gives ".jpg"; an unlisted type gives a
		// name without extension.
		foreach (var (extension,type) in ContentTypes) if (type == contentType) return extension;
		return "";
	}

	private static readonly Regex ImageTag = new(@"<(?:img|v:imagedata)\b[^>]*>",RegexOptions.IgnoreCase | RegexOptions.Compiled);
	private static readonly Regex SrcAttribute = new(@"(?<=\s)src\s*=\s*(?:""(?<v>[^""]*)""|'(?<v>[^']*)'|(?<v>[^\s>]+))",RegexOptions.IgnoreCase | RegexOptions.Compiled);
	/// <summary>
	/// Only base64 image data URLs match; plain-text data URLs fall to LocalPath and are left as
	/// written.
	/// </summary>
	private static readonly Regex DataUrl = new(@"^data:(?<type>image/[a-z0-9.+-]+)(?:;[a-z0-9-]+=[^;,]*)*;base64,(?<data>.+)$",RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
	private static readonly Regex Scheme = new(@"^[a-z][a-z0-9+.-]+:",RegexOptions.IgnoreCase | RegexOptions.Compiled);

	/// <summary>The picture types a mail client renders inline, keyed on the file extension that names them.</summary>
	private static readonly Dictionary<string,string> ContentTypes = new(StringComparer.OrdinalIgnoreCase)
	{
		[".png"] = "image/png",[".jpg"] = "image/jpeg",[".jpeg"] = "image/jpeg",[".jpe"] = "image/jpeg",
		[".gif"] = "image/gif",[".bmp"] = "image/bmp",[".webp"] = "image/webp",[".svg"] = "image/svg+xml",
		[".tif"] = "image/tiff",[".tiff"] = "image/tiff",[".ico"] = "image/x-icon",
	};
}
