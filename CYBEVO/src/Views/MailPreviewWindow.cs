/*
 * Shows an outgoing mail in a WebView2 page served from a virtual host, either as a view-only
 * preview or as a confirmation dialog whose result the caller awaits. ConfirmAsync creates the
 * window on the main dispatcher, wires cancellation and an optional timeout, and awaits a
 * TaskCompletionSource that Finish settles. The `_done` flag lets the body of Finish run once and
 * makes later calls no-ops. InitializeAsync configures the WebView, OnResource answers requests
 * for the page, the mail body and inline images, and OnMessage turns messages posted by the page
 * script into Finish calls. Inline image references are rewritten from "cid:" to a host URL when
 * the body is served, and back when edited HTML is returned.
 */
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.UI;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Global;
using CYBEVO.Plugins.Actions;
using CYBEVO.Services;
using WinRT.Interop;
using Path = System.IO.Path;

namespace CYBEVO.Views
{
    /// <summary>
    /// The mail preview / send confirmation window. The mail is shown as HTML in a
    /// WebView2 together with the message header. The preview mode is display only, the confirm mode
    /// lets the user change the recipients, the subject and the mail body itself before it is sent.
    /// </summary>
    internal sealed class MailPreviewWindow : Window
    {
        /// <summary>
        /// Virtual origin of the page; the request filter sends every URL under it to OnResource,
        /// and the navigation handlers cancel anything that does not start with it.
        /// </summary>
        private const string Host = "https://cybevo.mailpreview/";
        private const string CidUrl = "https://cybevo.mailpreview/cid/";

        private readonly MailPreviewMail _mail;
        private readonly bool _confirm;
        /// <summary>
        /// Countdown length in whole seconds; 0 means no timer, and the page then shows no
        /// countdown.
        /// </summary>
        private readonly int _timeoutSeconds;
        private readonly bool _sendOnTimeout;
        private readonly IReadOnlyList<string> _notes;
        private readonly WebView2 _view = new();
        /// <summary>
        /// Null for the view-only window opened by Show, where Finish only closes the window.
        /// </summary>
        private readonly TaskCompletionSource<MailPreviewAnswer>? _answer;
        /// <summary>
        /// Set by the first Finish or by a failed initialisation; later Finish and TimeUpAsync
        /// calls return early, so the Closing event raised by Close() cannot overwrite an answer
        /// already given.
        /// </summary>
        private bool _done;

        private MailPreviewWindow(MailPreviewMail mail, bool confirm, int timeoutSeconds, bool sendOnTimeout,
            IReadOnlyList<string> notes, TaskCompletionSource<MailPreviewAnswer>? answer)
        {
            _mail = mail;
            _confirm = confirm;
            _timeoutSeconds = timeoutSeconds;
            _sendOnTimeout = sendOnTimeout;
            _notes = notes;
            _answer = answer;
            Title = "CYBEVO – " + Loc.Get(confirm ? "MailPreview_TitleConfirm" : "MailPreview_Title");

            var grid = new Grid();
            // keep the window in the color scheme of CYBEVO (light / dark)
            if (PubStrings.MainWindow?.Content is FrameworkElement root)
                grid.RequestedTheme = root.ActualTheme;
            grid.Children.Add(_view);
            Content = grid;

            // GetDpiForWindow reports 96 at 100 % scaling. At 144 DPI the scale is 1.5 and the
            // wanted size is 1410 x 1230 px; on a 1920 x 1040 work area the height is capped at 92
            // %, 956 px, giving 1410 x 956.
            var scale = GetDpiForWindow(WindowNative.GetWindowHandle(this)) / 96d;
            var area = DisplayArea.GetFromWindowId(AppWindow.Id, DisplayAreaFallback.Primary).WorkArea;
            AppWindow.Resize(new Windows.Graphics.SizeInt32(
                Math.Min((int)(940 * scale), area.Width * 92 / 100),
                Math.Min((int)(820 * scale), area.Height * 92 / 100)));

            if (AppWindow.Presenter is OverlappedPresenter presenter)
            {
                // A confirmation cannot be minimised, so a pending send cannot be lost from view.
                presenter.IsMinimizable = !confirm;
                if (confirm) presenter.IsAlwaysOnTop = true; // a recipient does not wait behind the CYBEVO window
            }
            // A missing or unreadable icon is ignored; the window works without it.
            try { AppWindow.SetIcon(Path.Combine(AppContext.BaseDirectory, "Assets", "AzMailer_512_V2.ico")); } catch { }

            // Closing the window by its title bar counts as cancel. When Finish itself calls
            // Close, _done is already set and this call does nothing.
            AppWindow.Closing += (_, _) => Finish(MailPreviewOutcome.Cancelled);

            // Not awaited: InitializeAsync handles its own failures by settling the answer with an
            // exception and closing the window.
            _ = InitializeAsync();
        }

        /// <summary>Shows the preview and waits until the message was confirmed, cancelled or the timeout ran out.</summary>
        public static async Task<MailPreviewAnswer> ConfirmAsync(MailPreviewMail mail, TimeSpan timeout, bool sendOnTimeout, CancellationToken ct)
        {
            var dispatcher = App.MainDispatcher
                             ?? throw new InvalidOperationException("The mail preview needs the CYBEVO window; CYBEVO is not running with a desktop.");
            // RunContinuationsAsynchronously keeps the awaiting caller from resuming inline on the
            // UI thread inside Finish.
            var answer = new TaskCompletionSource<MailPreviewAnswer>(TaskCreationOptions.RunContinuationsAsynchronously);
            // An infinite timeout maps to 0, meaning no timer; any other timeout is rounded up to
            // whole seconds, so 90.2 s becomes 91.
            var seconds = timeout == Timeout.InfiniteTimeSpan ? 0 : (int)Math.Ceiling(timeout.TotalSeconds);

            // Assigned later on the UI thread; the cancel and timeout callbacks use window?.
            // because they may run before the window exists.
            MailPreviewWindow? window = null;
            if (!dispatcher.TryEnqueue(() =>
                {
                    try
                    {
                        window = new MailPreviewWindow(mail, true, seconds, sendOnTimeout, Array.Empty<string>(), answer);
                        window.Activate();
                        UserPrompts.BringToFront(WindowNative.GetWindowHandle(window), true);
                    }
                    catch (Exception ex)
                    {
                        // A constructor failure reaches the caller as a faulted answer task.
                        answer.TrySetException(ex);
                    }
                }))
                throw new InvalidOperationException("The mail preview could not be opened.");

            // Cancellation closes the window through Finish(null), which settles the task as
            // cancelled; the registration is disposed when this method returns.
            using var registration = ct.Register(() =>
                dispatcher.TryEnqueue(() => window?.Finish(null)));

            // The delay uses the same token, so a cancelled wait does not fire the timeout; the
            // timeout itself runs on the UI thread because it reads the page.
            if (seconds > 0)
                _ = Task.Delay(timeout, ct).ContinueWith(t =>
                    {
                        if (!t.IsCanceled)
                            dispatcher.TryEnqueue(() => window?.TimeUpAsync());
                    },
                    TaskScheduler.Default);

            try
            {
                // WaitAsync ends the wait on cancellation even when the window never settles the
                // task.
                return await answer.Task.WaitAsync(ct);
            }
            catch (OperationCanceledException)
            {
                // Closes the window after cancellation; Finish returns early if the window already
                // finished.
                dispatcher.TryEnqueue(() => window?.Finish(null));
                throw;
            }
        }

        /// <summary>Shows a mail in the preview, as a look, view only.</summary>
        public static void Show(MailPreviewMail mail, IReadOnlyList<string> notes)
        {
            // View only: no answer task and no timeout, so nothing waits for this window.
            var window = new MailPreviewWindow(mail, false, 0, false, notes, null);
            window.Activate();
            UserPrompts.BringToFront(WindowNative.GetWindowHandle(window), true);
            // the alert that comes after the prompt must not hide behind it
            if (window.AppWindow.Presenter is OverlappedPresenter presenter) presenter.IsAlwaysOnTop = false;
        }

        /// <summary>The timeout is done: send or cancel, whatever the preview says.</summary>
        private async Task TimeUpAsync()
        {
            // The user may already have sent or cancelled before the timer fired.
            if (_done) return;
            JObject? fields = null;
            if (_sendOnTimeout)
            {
                try
                {
                    // Runs collect() in the page, which returns the header fields and, if the body
                    // was edited, the full body HTML; ExecuteScriptAsync hands back that result as
                    // JSON text.
                    var json = await _view.CoreWebView2.ExecuteScriptAsync("collect()");
                    // A result that is not a JSON object leaves fields null, so the original mail
                    // values are used.
                    fields = JToken.Parse(json) as JObject;
                }
                catch
                {
                    // the window is gone or the page is away, keep the mail unchanged
                }
            }
            // Reported as TimedOut either way; without _sendOnTimeout no fields are read.
            Finish(MailPreviewOutcome.TimedOut, fields);
        }

        private void Finish(MailPreviewOutcome? outcome, JObject? fields = null)
        {
            if (_done) return;
            _done = true;

            if (_answer != null)
            {
                // A null outcome comes only from cancellation through the token.
                if (outcome == null)
                    _answer.TrySetCanceled();
                else
                    _answer.TrySetResult(new MailPreviewAnswer(
                        outcome.Value,
                        (string?)fields?["to"] ?? _mail.To,
                        (string?)fields?["cc"] ?? _mail.Cc,
                        (string?)fields?["bcc"] ?? _mail.Bcc,
                        (string?)fields?["subject"] ?? _mail.Subject,
                        fields?["html"]?.Type == JTokenType.String ? FromPage((string)fields["html"]!) : null));
            }

            // Close raises Closing, which calls Finish again; _done is already set, so the result
            // stays as given. Errors on closing are ignored.
            try { Close(); } catch { }
        }

        private async Task InitializeAsync()
        {
            try
            {
                // Uses the WebView2 environment shared through FlowEditorHost rather than creating
                // one.
                await _view.EnsureCoreWebView2Async(await FlowEditorHost.SharedEnvironment.Value);
                var core = _view.CoreWebView2!;
                core.Settings.AreDefaultContextMenusEnabled = true;
                core.Settings.AreDevToolsEnabled = false;
                core.Settings.IsStatusBarEnabled = false;
                core.Settings.AreBrowserAcceleratorKeysEnabled = false;
                core.Settings.IsGeneralAutofillEnabled = false;
                // Every request under Host, for any resource kind, is answered locally by
                // OnResource.
                core.AddWebResourceRequestedFilter(Host + "*", CoreWebView2WebResourceContext.All);
                core.WebResourceRequested += OnResource;
                // Top-level navigation away from Host is stopped and the target is handed to
                // OpenOutside instead.
                core.NavigationStarting += (_, e) =>
                {
                    if (!e.Uri.StartsWith(Host, StringComparison.OrdinalIgnoreCase))
                    {
                        e.Cancel = true;
                        OpenOutside(e.Uri);
                    }
                };
                // Frames may also load about: URLs; anything else outside Host goes to
                // OpenOutside.
                core.FrameNavigationStarting += (_, e) =>
                {
                    if (!e.Uri.StartsWith(Host, StringComparison.OrdinalIgnoreCase) &&
                        !e.Uri.StartsWith("about:", StringComparison.OrdinalIgnoreCase))
                    {
                        e.Cancel = true;
                        OpenOutside(e.Uri);
                    }
                };
                // New windows are never opened inside the WebView; their target goes to
                // OpenOutside.
                core.NewWindowRequested += (_, e) =>
                {
                    e.Handled = true;
                    OpenOutside(e.Uri);
                };
                core.WebMessageReceived += OnMessage;
                // Loading index.html triggers OnResource, which builds the page from PageTemplate.
                core.Navigate(Host + "index.html");
            }
            catch (Exception ex)
            {
                App.Logger?.Log(LogLevel.Error, "SMTP", "MailPreview", "The mail preview could not be shown (WebView2): " + ex.Message);
                _answer?.TrySetException(new InvalidOperationException("The mail preview could not be shown: " + ex.Message, ex));
                // Marks the window as finished so the Closing event from Close does not try to
                // settle the answer again.
                _done = true;
                Close();
            }
        }

        private void OnMessage(CoreWebView2 sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            JObject m;
            // A message that is not a JSON object is ignored.
            try { m = JObject.Parse(e.WebMessageAsJson); }
            catch { return; }

            switch ((string?)m["type"])
            {
                case "send":
                    // The send message carries the collect() fields spread into it next to "type",
                    // so Finish reads them from m directly.
                    Finish(MailPreviewOutcome.Send, m);
                    break;
                case "cancel":
                case "close":
                    Finish(MailPreviewOutcome.Cancelled);
                    break;
                case "open":
                {
                    // An index that is missing or out of range is ignored, so the page can only
                    // open attachments listed in the mail.
                    var index = (int?)m["index"] ?? -1;
                    if (index >= 0 && index < _mail.Attachments.Count) OpenOutside(_mail.Attachments[index].Item2);
                    break;
                }
            }
        }

        private static void OpenOutside(string target)
        {
            // attachments may only be handed to the viewer that is assigned to the type
            if (string.IsNullOrWhiteSpace(target) || target.StartsWith("about:", StringComparison.OrdinalIgnoreCase)) return;
            // Only http, https and mailto targets, or paths of existing files, are opened; every
            // other scheme is dropped.
            if (!target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) &&
                !target.StartsWith("https://", StringComparison.OrdinalIgnoreCase) &&
                !target.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) &&
                !File.Exists(target)) return;
            // Shell execution opens the target with its registered handler; start failures are
            // ignored.
            try { Process.Start(new ProcessStartInfo(target) { UseShellExecute = true }); }
            catch { }
        }

        private void OnResource(CoreWebView2 sender, CoreWebView2WebResourceRequestedEventArgs e)
        {
            var path = new Uri(e.Request.Uri).AbsolutePath.TrimStart('/');
            byte[]? body = null;
            // Default type for index.html and body.html; an inline image replaces it with its own
            // type.
            string contentType = "text/html; charset=utf-8";

            if (path == "index.html")
            {
                body = Encoding.UTF8.GetBytes(Page());
            }
            else if (path == "body.html")
            {
                body = Encoding.UTF8.GetBytes(ToPage(_mail.Html));
            }
            else if (path.StartsWith("cid/", StringComparison.Ordinal))
            {
                var id = Uri.UnescapeDataString(path[4..]);
                // Content ids are matched exactly and case-sensitively.
                var image = _mail.Images.FirstOrDefault(i => i.ContentId == id);
                if (image != null)
                {
                    body = image.Content;
                    contentType = image.ContentType;
                }
            }

            var env = sender.Environment;
            // Unknown paths and unknown image ids get an empty 404 response.
            e.Response = body == null
                ? env.CreateWebResourceResponse(null, 404, "Not Found", "")
                : env.CreateWebResourceResponse(new MemoryStream(body).AsRandomAccessStream(), 200, "OK",
                    "Content-Type: " + contentType);
        }

        /// <summary>
        /// Replaces every "cid:" in the HTML, case-insensitively and not only in image sources,
        /// with the local image URL.
        /// </summary>
        private static string ToPage(string html) => html.Replace("cid:", CidUrl, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Reverses ToPage on the edited HTML, so the sent body keeps its "cid:" references.
        /// </summary>
        private static string FromPage(string html) => html.Replace(CidUrl, "cid:", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Builds the page: the mail, mode, timer and localised texts are put into one JSON object
        /// that replaces the placeholder in PageTemplate.
        /// </summary>
        private string Page()
        {
            var data = new JObject
            {
                ["confirm"] = _confirm,
                ["seconds"] = _timeoutSeconds,
                ["sendOnTimeout"] = _sendOnTimeout,
                ["from"] = _mail.From,
                ["to"] = _mail.To,
                ["cc"] = _mail.Cc,
                ["bcc"] = _mail.Bcc,
                ["subject"] = _mail.Subject,
                ["attachments"] = new JArray(_mail.Attachments.Select(a => new JObject
                {
                    ["name"] = a.Item1,
                    ["size"] = File.Exists(a.Item2) ? new FileInfo(a.Item2).Length : -1
                })),
                ["notes"] = new JArray(_notes),
                ["t"] = Texts()
            };
            // "</" must be escaped, it would otherwise ride a </script> in the mail body and
            // the embedded JSON would close the page up
            var json = data.ToString(Formatting.None).Replace("</", @"<\/");
            return PageTemplate.Replace("/*DATA*/null", json);
        }

        /// <summary>
        /// Each key is used by the page script either as a "__Key" placeholder in the markup or as
        /// T.Key; a key missing from T falls back to its own name in the placeholder replacement.
        /// </summary>
        private static JObject Texts()
        {
            var t = new JObject();
            foreach (var key in new[] { "From", "To", "Subject", "Attachments", "Send", "Cancel", "Close",
                         "Hint", "ViewHint", "Countdown", "CountdownSend", "NoSubject", "NoRecipient", "Open", "Edited" })
                t[key] = Loc.Get("MailPreview_" + key);
            return t;
        }

        [DllImport("user32.dll")]
        private static extern uint GetDpiForWindow(nint hwnd);

        /// <summary>
        /// The page script fills the header fields, makes them editable only in confirm mode, shows
        /// attachment chips and notes, and posts send, cancel, close or open messages. The body
        /// loads in a sandboxed iframe without scripts; in confirm mode design mode makes it
        /// editable, and collect() returns its HTML only after an input event. Send is refused
        /// while To, Cc and Bcc are all empty. The countdown is display only; the timeout itself
        /// comes from ConfirmAsync.
        /// </summary>
        private const string PageTemplate = """
<!doctype html>
<html><head><meta charset="utf-8">
<style>
:root{--bg:#f6f7f9;--card:#fff;--fg:#1c1f24;--fg2:#5b6270;--line:#dfe3ea;--accent:#1f7ae0;--warn:#b26a00;--chip:#eef1f5}
@media (prefers-color-scheme:dark){:root{--bg:#1e1f22;--card:#2a2c30;--fg:#e8eaed;--fg2:#a2a8b3;--line:#3a3d43;--accent:#4c9bf0;--warn:#f0b35a;--chip:#34373c}}
*{box-sizing:border-box}
html,body{height:100%;margin:0}
body{font:14px/1.4 "Segoe UI Variable Text","Segoe UI",sans-serif;background:var(--bg);color:var(--fg);display:flex;flex-direction:column}
header{padding:14px 18px 10px;background:var(--card);border-bottom:1px solid var(--line)}
.row{display:grid;grid-template-columns:78px 1fr;align-items:center;gap:8px;margin:4px 0}
.row label{color:var(--fg2);font-size:13px}
input{width:100%;font:inherit;color:inherit;background:transparent;border:1px solid transparent;border-radius:6px;padding:5px 8px}
.confirm input{border-color:var(--line);background:var(--bg)}
input:focus{outline:2px solid var(--accent);outline-offset:-1px}
input[readonly]{border-color:transparent;background:transparent}
#subject{font-size:17px;font-weight:600}
.cc{display:none}.cc.show{display:grid}
.chips{display:flex;flex-wrap:wrap;gap:6px}
.chip{display:inline-flex;gap:6px;align-items:center;background:var(--chip);border:1px solid var(--line);border-radius:999px;padding:3px 10px;font-size:12.5px;cursor:pointer;color:inherit}
.chip:hover{border-color:var(--accent)}
.chip small{color:var(--fg2)}
.notes{margin:8px 0 0;padding:8px 10px;border-radius:6px;background:var(--chip);color:var(--warn);font-size:12.5px}
main{flex:1;min-height:0;padding:12px 18px}
iframe{width:100%;height:100%;border:1px solid var(--line);border-radius:8px;background:#fff}
footer{display:flex;align-items:center;gap:10px;padding:12px 18px;background:var(--card);border-top:1px solid var(--line)}
footer .hint{flex:1;color:var(--fg2);font-size:12.5px}
#count{font-variant-numeric:tabular-nums;color:var(--warn);font-weight:600;font-size:13px}
button{font:inherit;border-radius:6px;padding:7px 18px;border:1px solid var(--line);background:var(--card);color:inherit;cursor:pointer}
button:hover{filter:brightness(.96)}
button.primary{background:var(--accent);border-color:var(--accent);color:#fff;font-weight:600}
.err{outline:2px solid #d93025 !important}
</style></head>
<body>
<header>
  <div class="row"><label>__From</label><input id="from" readonly></div>
  <div class="row"><label for="to">__To</label><input id="to" spellcheck="false"></div>
  <div class="row cc" id="ccRow"><label for="cc">Cc</label><input id="cc" spellcheck="false"></div>
  <div class="row cc" id="bccRow"><label for="bcc">Bcc</label><input id="bcc" spellcheck="false"></div>
  <div class="row"><label for="subject">__Subject</label><input id="subject"></div>
  <div class="row" id="attRow"><label>__Attachments</label><div class="chips" id="att"></div></div>
  <div class="notes" id="notes" hidden></div>
</header>
<main><iframe id="body" sandbox="allow-same-origin" src="body.html"></iframe></main>
<footer><span class="hint" id="hint"></span><span id="count"></span><span id="buttons"></span></footer>
<script>
const D = /*DATA*/null, T = D.t, $ = id => document.getElementById(id);
const esc = s => String(s).replace(/[&<>"]/g, c => ({ "&": "&amp;", "<": "&lt;", ">": "&gt;", '"': "&quot;" }[c]));
document.body.innerHTML = document.body.innerHTML.replace(/__(\w+)/g, (m, k) => esc(T[k] || k));
if (D.confirm) document.body.classList.add("confirm");
for (const k of ["from", "to", "cc", "bcc", "subject"]) $(k).value = D[k] || "";
if (!D.confirm) for (const k of ["to", "cc", "bcc", "subject"]) $(k).readOnly = true;
if (!D.from) $("from").value = "";
$("ccRow").classList.toggle("show", !!D.cc || D.confirm);
$("bccRow").classList.toggle("show", !!D.bcc || D.confirm);
if (!D.subject && !D.confirm) $("subject").value = T.NoSubject;
const size = n => n < 0 ? "" : n < 1024 ? n + " B" : n < 1048576 ? (n / 1024).toFixed(0) + " KB" : (n / 1048576).toFixed(1) + " MB";
if (!D.attachments.length) $("attRow").style.display = "none";
$("att").innerHTML = D.attachments.map((a, i) => `<button class="chip" data-i="${i}" title="${esc(T.Open)}">${esc(a.name)} <small>${size(a.size)}</small></button>`).join("");
$("att").onclick = e => { const b = e.target.closest("[data-i]"); if (b) post({ type: "open", index: +b.dataset.i }); };
if (D.notes.length) { $("notes").hidden = false; $("notes").innerHTML = D.notes.map(esc).join("<br>"); }
$("hint").textContent = D.confirm ? T.Hint : T.ViewHint;
$("buttons").innerHTML = D.confirm
  ? `<button id="cancel">${esc(T.Cancel)}</button> <button class="primary" id="send">${esc(T.Send)}</button>`
  : `<button class="primary" id="close">${esc(T.Close)}</button>`;
const frame = $("body");
function post(m) { window.chrome.webview.postMessage(m); }
function collect() {
  const doc = frame.contentDocument;
  return { to: $("to").value, cc: $("cc").value, bcc: $("bcc").value, subject: $("subject").value,
           html: edited && doc ? "<!DOCTYPE html>\n" + doc.documentElement.outerHTML : null };
}
let edited = false;
frame.addEventListener("load", () => {
  const doc = frame.contentDocument;
  if (!doc) return;
  if (D.confirm) {
    doc.designMode = "on";
    doc.addEventListener("input", () => edited = true);
  }
});
if (D.confirm) {
  $("cancel").onclick = () => post({ type: "cancel" });
  $("send").onclick = () => {
    if (!$("to").value.trim() && !$("cc").value.trim() && !$("bcc").value.trim()) { $("to").classList.add("err"); $("to").focus(); $("hint").textContent = T.NoRecipient; return; }
    post({ type: "send", ...collect() });
  };
  $("send").focus();
} else $("close").onclick = () => post({ type: "close" });
document.addEventListener("keydown", e => { if (e.key === "Escape") post({ type: D.confirm ? "cancel" : "close" }); });
if (D.seconds > 0) {
  const end = Date.now() + D.seconds * 1000;
  const tick = () => { const s = Math.max(0, Math.round((end - Date.now()) / 1000)); $("count").textContent = (D.sendOnTimeout ? T.CountdownSend : T.Countdown).replace("{0}", Math.floor(s / 60) + ":" + String(s % 60).padStart(2, "0")); };
  tick(); setInterval(tick, 1000);
}
</script>
</body></html>
""";
    }
}
