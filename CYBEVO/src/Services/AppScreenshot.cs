/*
 * Captures the main window's client area as PNG data whose longer side is at most MaxSide pixels.
 * CaptureMainWindowAsync checks that the window is showing, may collapse HideWhileCapturing
 * meanwhile, and calls Capture, which draws the window into a 32-bit DIB with PrintWindow and
 * copies out BGRA bytes. EncodeAsync then encodes and scales those bytes into a Shot.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using CYBEVO.Global;
using Windows.Graphics.Imaging;
using Windows.Storage.Streams;
using WinRT.Interop;

namespace CYBEVO.Services;

public static class AppScreenshot
{
    /// <summary>
    /// Upper bound for the longer side of the encoded image; smaller captures are never enlarged.
    /// </summary>
    private const int MaxSide = 1568;
    private const uint PW_CLIENTONLY = 1u;
    private const uint PW_RENDERFULLCONTENT = 2u;

    [DllImport("user32.dll")]
    private static extern bool IsWindowVisible(nint hWnd);

    [DllImport("user32.dll")]
    private static extern bool IsIconic(nint hWnd);

    [DllImport("user32.dll")]
    private static extern bool GetClientRect(nint hWnd, out RECT rect);

    [DllImport("user32.dll")]
    private static extern bool PrintWindow(nint hWnd, nint hdc, uint flags);

    [DllImport("user32.dll")]
    private static extern nint GetDC(nint hWnd);

    [DllImport("user32.dll")]
    private static extern int ReleaseDC(nint hWnd, nint hdc);

    [DllImport("gdi32.dll")]
    private static extern nint CreateCompatibleDC(nint hdc);

    [DllImport("gdi32.dll")]
    private static extern bool DeleteDC(nint hdc);

    [DllImport("gdi32.dll")]
    private static extern nint SelectObject(nint hdc, nint obj);

    [DllImport("gdi32.dll")]
    private static extern bool DeleteObject(nint obj);

    [DllImport("gdi32.dll")]
    private static extern nint CreateDIBSection(nint hdc, ref BITMAPINFOHEADER bmi, uint usage, out nint bits, nint section, uint offset);

    /// <summary>An element that is hidden for the moment of the capture.</summary>
    public static UIElement HideWhileCapturing { get; set; }

    /// <summary>
    /// Throws InvalidOperationException before the main window exists or while it is hidden or
    /// minimized.
    /// </summary>
    public static async Task<Shot> CaptureMainWindowAsync()
    {
        Window window = PubStrings.MainWindow ?? throw new InvalidOperationException("CYBEVO is still starting.");
        nint hwnd = WindowNative.GetWindowHandle(window);
        if (!IsWindowVisible(hwnd) || IsIconic(hwnd))
        {
            throw new InvalidOperationException("The CYBEVO window is minimized or hidden in the notification area. Open it to take a screenshot.");
        }

        // Read once so the restore in finally acts on the same element even if the property
        // changes during the await.
        UIElement hidden = HideWhileCapturing;
        // Only an element that was visible is collapsed and later shown again; others are left
        // untouched.
        bool wasVisible = hidden != null && hidden.Visibility == Visibility.Visible;
        (byte[] Bgra, int Width, int Height) raw;
        try
        {
            if (wasVisible)
            {
                hidden.Visibility = Visibility.Collapsed;
                // Lets the UI render without the element before the window is drawn, otherwise it
                // may still appear in the capture.
                await Task.Delay(150);
            }
            raw = Capture(hwnd);
        }
        finally
        {
            if (wasVisible)
            {
                hidden.Visibility = Visibility.Visible;
            }
        }

        // Encoding happens after the element is shown again, so the UI is not held back by PNG
        // work.
        return await EncodeAsync(raw.Bgra, raw.Width, raw.Height);
    }

    private static (byte[] Bgra, int Width, int Height) Capture(nint hwnd)
    {
        // Rejects a failed call and an empty client area, so width and height are at least 1.
        if (!GetClientRect(hwnd, out RECT rect) || rect.Right - rect.Left <= 0 || rect.Bottom - rect.Top <= 0)
        {
            throw new InvalidOperationException("The CYBEVO window has no size to capture.");
        }

        int width = rect.Right - rect.Left;
        int height = rect.Bottom - rect.Top;
        nint screenDc = GetDC(IntPtr.Zero);
        nint memoryDc = CreateCompatibleDC(screenDc);
        // Negative biHeight makes the DIB top-down, so memory starts with the window's top row; 32
        // bits with zero biCompression gives unpadded BGRA rows.
        var header = new BITMAPINFOHEADER
        {
            biSize = (uint)Marshal.SizeOf<BITMAPINFOHEADER>(),
            biWidth = width,
            biHeight = -height,
            biPlanes = 1,
            biBitCount = 32
        };
        nint bitmap = CreateDIBSection(screenDc, ref header, 0u, out nint bits, IntPtr.Zero, 0u);
        // PrintWindow draws into whatever bitmap is selected into memoryDc; previous is kept so it
        // can be put back in finally.
        nint previous = bitmap != IntPtr.Zero ? SelectObject(memoryDc, bitmap) : IntPtr.Zero;
        try
        {
            if (bitmap == IntPtr.Zero || !PrintWindow(hwnd, memoryDc, PW_CLIENTONLY | PW_RENDERFULLCONTENT))
            {
                throw new InvalidOperationException("Windows could not capture the CYBEVO window.");
            }

            // Four bytes per pixel, e.g. 1280x720 gives 3,686,400 bytes, exactly the DIB's size
            // since 32-bit rows need no padding.
            byte[] pixels = new byte[width * height * 4];
            Marshal.Copy(bits, pixels, 0, pixels.Length);
            // Index 3 and every fourth byte after it is alpha; forcing 255 makes the image opaque
            // whatever the capture left there.
            for (int i = 3; i < pixels.Length; i += 4)
            {
                pixels[i] = 255;
            }
            return (pixels, width, height);
        }
        finally
        {
            // The original object is selected back before the bitmap is deleted, as a GDI object
            // should not be deleted while selected into a DC.
            if (previous != IntPtr.Zero)
            {
                SelectObject(memoryDc, previous);
            }
            if (bitmap != IntPtr.Zero)
            {
                DeleteObject(bitmap);
            }
            DeleteDC(memoryDc);
            // The screen DC came from GetDC with a null window, so it is released with the same
            // null handle.
            ReleaseDC(IntPtr.Zero, screenDc);
        }
    }

    private static async Task<Shot> EncodeAsync(byte[] bgra, int width, int height)
    {
        // Example: 3136x1764 gives scale 1568/3136 = 0.5 and a 1568x882 PNG; 800x600 gives min(1,
        // 1.96) = 1, so the image keeps its size.
        double scale = Math.Min(1d, (double)MaxSide / Math.Max(width, height));
        uint scaledWidth = (uint)Math.Max(1d, Math.Round(width * scale));
        uint scaledHeight = (uint)Math.Max(1d, Math.Round(height * scale));

        using var stream = new InMemoryRandomAccessStream();
        BitmapEncoder encoder = await BitmapEncoder.CreateAsync(BitmapEncoder.PngEncoderId, stream);
        // Pixel data is given at full size; the BitmapTransform below does the downscaling during
        // FlushAsync, and Ignore matches the alpha already forced opaque.
        encoder.SetPixelData(BitmapPixelFormat.Bgra8, BitmapAlphaMode.Ignore, (uint)width, (uint)height, 96d, 96d, bgra);
        if (scale < 1d)
        {
            encoder.BitmapTransform.ScaledWidth = scaledWidth;
            encoder.BitmapTransform.ScaledHeight = scaledHeight;
            encoder.BitmapTransform.InterpolationMode = BitmapInterpolationMode.Fant;
        }
        await encoder.FlushAsync();

        byte[] png = new byte[stream.Size];
        using (var reader = new DataReader(stream.GetInputStreamAt(0ul)))
        {
            await reader.LoadAsync((uint)stream.Size);
            reader.ReadBytes(png);
        }
        // Width and Height report the encoded size, which equals the capture size when scale is 1.
        return new Shot(png, (int)scaledWidth, (int)scaledHeight);
    }

    /// <summary>
    /// Result of a capture: PNG bytes and their pixel dimensions after any scaling.
    /// </summary>
    public sealed record Shot(byte[] Png, int Width, int Height);

    private struct BITMAPINFOHEADER
    {
        public uint biSize;
        public int biWidth;
        public int biHeight;
        public ushort biPlanes;
        public ushort biBitCount;
        public uint biCompression;
        public uint biSizeImage;
        public int biXPelsPerMeter;
        public int biYPelsPerMeter;
        public uint biClrUsed;
        public uint biClrImportant;
    }

    private struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
