/*
 * Runs a chat with the configured AI model inside the main window. Send gathers the typed text and
 * the attached files, gets an AssistantChat from PrepareChat and awaits SendAsync, passing this
 * view as the IAssistantHost so the chat can call back into ShowText, ShowToolCall and
 * ConfirmAsync while the turn runs. _cts is the single busy flag; _turnSession ties a turn's
 * output to the session it began in; _thinking is the working marker, which is kept as the last
 * row. Entries reach the screen through Add (recorded in the session) or Show (display only), and
 * both end in AddElement, which updates the empty state and the scroll position. After each turn
 * SaveSession writes the chat history back, and when no model is set up the empty state becomes a
 * first-run key setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYBEVO.Helpers;
using CYBEVO.Services;
using CYBEVO.Services.Assistant;
using CYBEVO.Services.Mcp;
using Windows.System;

namespace CYBEVO.Views;

/// <summary>The in-app chat with the assistant: a conversation, in the main window.</summary>
public sealed partial class AssistantChatView : UserControl, IAssistantHost
{
    /// <summary>
    /// Upper bound for a session title from TitleFrom; longer first messages are cut at a word
    /// break only when that break lies past half of this length.
    /// </summary>
    private const int TitleLength = 60;

    /// <summary>
    /// Built lazily by PrepareChat on send and set to null by NewChat and Open, so the next send
    /// rebuilds it from the current config and the session's saved messages.
    /// </summary>
    private AssistantChat? _chat;
    /// <summary>
    /// Null until the first message of a new chat; Send creates the session then, so an untouched
    /// new chat leaves nothing to save.
    /// </summary>
    private AssistantSession? _session;
    /// <summary>
    /// The session that was open when the running turn began; AddTurn compares it with _session so
    /// callbacks arriving after a switch stay out of the other transcript.
    /// </summary>
    private AssistantSession? _turnSession;
    /// <summary>
    /// Non-null exactly while a turn runs: IsBusy and Send's guard read it, Stop cancels it, and
    /// Send's finally block clears it.
    /// </summary>
    private CancellationTokenSource? _cts;
    /// <summary>
    /// The working row while it is on screen; AddElement inserts new rows before it so it stays at
    /// the bottom.
    /// </summary>
    private FrameworkElement? _thinking;
    private readonly List<AssistantAttachment> _attachments = new();
    /// <summary>
    /// Confirmation cards still waiting for an answer; Stop resolves each as Deny so an awaiting
    /// SendAsync does not wait forever.
    /// </summary>
    private readonly List<TaskCompletionSource<Approval>> _pendingConfirms = new();

    public AssistantChatView()
    {
        InitializeComponent();
        // Settings are read when the view loads, so the header and empty state reflect the config
        // at that moment.
        Loaded += (_, _) => ApplyConfig();
    }

    /// <summary>A new request came in while this view is not visible.</summary>
    public event Action? AttentionNeeded;

    /// <summary>The open session changed (new / opened / saved) — the switcher refreshes.</summary>
    public event Action? SessionChanged;

    /// <summary>Busy started/ended.</summary>
    public event Action? BusyChanged;

    public AssistantSession? Session => _session;
    public bool IsBusy => _cts != null;

    /// <summary>Page width: unbounded in the sidebar, a comfortable column alone.</summary>
    public bool Wide
    {
        set
        {
            // Wide (shown alone) caps the column at 860 with roomier padding; in the sidebar the
            // width is unbounded and the padding tighter.
            double width = value ? 860 : double.PositiveInfinity;
            MessagesPanel.MaxWidth = width;
            ComposerHost.MaxWidth = width;
            MessagesPanel.Padding = value ? new Thickness(24, 20, 24, 8) : new Thickness(14, 14, 14, 8);
            ComposerHost.Padding = value ? new Thickness(24, 4, 24, 20) : new Thickness(12, 4, 12, 12);
        }
    }

    /// <summary>Refreshes the header's model label, attachment button and empty state from settings.</summary>
    public void ApplyConfig()
    {
        var config = AssistantConfig.Current;
        // The header shows the model name, or the provider's name when no model is set.
        ModelLabel.Text = string.IsNullOrEmpty(config.Model) ? config.Provider.Name : config.Model;
        // Screenshots only make sense for a provider that accepts images, so the button follows
        // Provider.Images.
        ScreenshotButton.IsEnabled = config.Provider.Images;
        ShowEmptyState();
    }

    /// <summary>Puts the cursor into the message field (the assistant panel opened).</summary>
    public void FocusInput() => DispatcherQueue.TryEnqueue(
        Microsoft.UI.Dispatching.DispatcherQueuePriority.Low, () => InputBox.Focus(FocusState.Programmatic));

    /// <summary>Starts over: the next message opens a new session. Asks the model to stop first.</summary>
    public void NewChat()
    {
        // After Stop the running turn's later output is skipped: _session changes here, so AddTurn
        // no longer matches _turnSession, and SaveSession returns because _chat is null.
        Stop();
        _chat = null;
        _session = null;
        MessagesPanel.Children.Clear();
        ShowEmptyState();
        SessionChanged?.Invoke();
        FocusInput();
    }

    /// <summary>Continues an older session — its transcript comes back into the chat.</summary>
    public void Open(AssistantSession session)
    {
        // Opening the session already shown is a no-op, which keeps a running turn and the live
        // chat history intact.
        if (session == _session) return;

        Stop();
        _chat = null;
        _session = session;
        MessagesPanel.Children.Clear();
        // Show rather than Add, because these entries already belong to the session and adding
        // them again would duplicate them.
        foreach (var entry in session.Entries) Show(entry);
        // Brings back the empty state when the reopened session has no entries.
        ShowEmptyState();
        ScrollToEnd();
        SessionChanged?.Invoke();
    }

    /// <summary>A session was removed: if it is the open one, the chat starts over.</summary>
    public void Forget(AssistantSession session)
    {
        // Removing any other session leaves the open chat untouched.
        if (session == _session) NewChat();
    }

    /// <summary>Enter sends; Shift+Enter is a new line.</summary>
    private void InputBox_PreviewKeyDown(object sender, KeyRoutedEventArgs e)
    {
        // Only a plain Enter is taken over; with Shift held the key passes through to the box.
        if (e.Key != VirtualKey.Enter || InputKeyboardSource.GetKeyStateForCurrentThread(VirtualKey.Shift)
            .HasFlag(Windows.UI.Core.CoreVirtualKeyStates.Down)) return;

        e.Handled = true;                        // no newline in the box
        Send();
    }

    private void Send_Click(object sender, RoutedEventArgs e) => Send();
    private void Stop_Click(object sender, RoutedEventArgs e) => Stop();

    private async void Send()
    {
        // One turn at a time: Enter, the send button and suggestion clicks do nothing while a turn
        // runs.
        if (_cts != null) return;

        var text = InputBox.Text.Trim();
        // A message needs text or at least one attachment; an attachment alone is enough.
        if (text.Length == 0 && _attachments.Count == 0) return;

        var config = AssistantConfig.Current;
        // A config problem is shown with Show, not Add, so the error is never written into a
        // session.
        if (config.Problem is { } problem)
        {
            // nothing sent — the model setup is the first thing the user has to do
            Show(new(EntryKind.Error, Loc.Get(problem)));
            return;
        }

        PrepareChat(config);

        // A copy taken before _attachments is cleared below, so the failure path can put the same
        // files back.
        var files = _attachments.ToList();
        if (_session == null)
        {
            // files[0] exists here: empty text passed the guard above only with an attachment.
            // Example: "  Make a\nworkflow " becomes the title "Make a workflow".
            _session = new AssistantSession { Title = TitleFrom(text.Length > 0 ? text : files[0].FileName) };
            SessionChanged?.Invoke();
        }

        // what the user sees is what was sent, with the names of the attached files
        Add(new(EntryKind.User, files.Count == 0 ? text : (text + "\n📎 " + string.Join(", ",
            files.Select(f => f.FileName)))
            .Trim()));

        InputBox.Text = "";
        _attachments.Clear();
        ShowAttachments();

        // Kept in a local so finally disposes this turn's source even though _cts is cleared.
        var cts = new CancellationTokenSource();
        _cts = cts;
        // Set before the await so every callback during the turn can be matched against the
        // session it belongs to.
        _turnSession = _session;
        SetBusy(true);
        var failed = false;
        try
        {
            // Passes this view as the host for callbacks, plus context from the main window; the
            // context is null when that window is not a Main.
            await _chat!.SendAsync(text, files, this, cts.Token,
                (Global.PubStrings.MainWindow as Main)?.AssistantContext());
        }
        catch (OperationCanceledException)
        {
            // Cancellation from Stop appears as a quiet note, not an error; AddTurn drops it if
            // the user has already moved to another session.
            AddTurn(new(EntryKind.Note, Loc.Get("Assistant_Stopped")));
            failed = true;
        }
        catch (AssistantException ex)
        {
            AddTurn(new(EntryKind.Error, ex.Message));
            failed = true;
        }
        catch (Exception ex)
        {
            // Unexpected failures are logged in full while the user sees only the message.
            App.Logger?.Log(LogLevel.Error, "Assistant", "Message failed", ex.ToString());
            AddTurn(new(EntryKind.Error, ex.Message));
            failed = true;
        }
        finally
        {
            // _cts is cleared before SetBusy(false), so IsBusy is already false when BusyChanged
            // fires.
            _cts = null;
            cts.Dispose();
            SetBusy(false);
            // Saved after success and failure alike, so the user's entry and any partial history
            // survive.
            SaveSession();
        }

        // a cut-off turn leaves the message ready to send again
        if (failed && InputBox.Text.Length == 0 && _attachments.Count == 0)
        {
            InputBox.Text = text;
            _attachments.AddRange(files);
            ShowAttachments();
        }
    }

    /// <summary>The protocol decides the history format, so switching provider starts a fresh chat.</summary>
    private void PrepareChat(AssistantConfig config)
    {
        // A chat whose config still equals the current one is reused along with its history.
        if (_chat != null && _chat.Config == config) return;

        // History comes from the live chat, or from an opened session's stored messages when Open
        // or NewChat dropped the chat.
        var saved = _chat?.Export() ?? _session?.Messages;
        // Compares the protocol of the previous chat's provider, else the session's saved
        // protocol, with the new provider's. Example: history saved under one protocol and a
        // provider now set to another gives a note and a fresh chat; only a model change keeps the
        // history.
        var sameProtocol = saved is { Count: > 0 } && (_chat?.Config.Provider.Protocol
            ?? _session?.Protocol) == config.Provider.Protocol;
        if (saved is { Count: > 0 } && !sameProtocol)
            Add(new(EntryKind.Note, Loc.Get("Assistant_NewChatSettings")));

        // With null history the model starts without context, while the visible transcript in the
        // session's Entries stays.
        _chat = new AssistantChat(config, sameProtocol ? saved : null);
    }

    /// <summary>Writes the open chat back into its session file.</summary>
    private void SaveSession()
    {
        // Nothing to write before the first send has created both the session and the chat.
        if (_session == null || _chat == null) return;

        _session.Messages = _chat.Export();
        _session.Provider = _chat.Config.Provider.Id;
        _session.Model = _chat.Config.Model;
        _session.Protocol = _chat.Config.Provider.Protocol;
        AssistantSessions.Save(_session);
    }

    /// <summary>The first message, trimmed to a list-friendly length.</summary>
    private static string TitleFrom(string text)
    {
        // Splitting with null separators splits on any whitespace and RemoveEmptyEntries drops the
        // gaps, so line breaks and runs of spaces become single spaces.
        var oneLine = string.Join(' ', text.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries));
        if (oneLine.Length <= TitleLength) return oneLine;

        var words = oneLine[..TitleLength];
        var cut = words.LastIndexOf(' ');
        // Example: an 80-character line whose last space in the first 60 is at 45 becomes 45
        // characters plus "…"; if that space is at 20 (not past 30), the hard 60-character cut is
        // kept.
        return (cut > TitleLength / 2 ? words[..cut] : words) + "…";
    }

    /// <summary>Asks the model to stop after the current step; pending confirmations count as No.</summary>
    public void Stop()
    {
        // The running SendAsync ends in an OperationCanceledException, which Send turns into a
        // stopped note.
        _cts?.Cancel();
        // Iterates a copy because each card's continuation removes its entry; TrySetResult does
        // nothing for a card that was already answered.
        foreach (var done in _pendingConfirms.ToList()) done.TrySetResult(Approval.Deny);
    }

    // --- IAssistantHost ----------------------------------------------------------------------

    /// <summary>Send is the accented button; while the model works the same position offers Stop.</summary>
    private void SetBusy(bool busy)
    {
        SendButton.Visibility = busy ? Visibility.Collapsed : Visibility.Visible;
        StopButton.Visibility = busy ? Visibility.Visible : Visibility.Collapsed;
        // The marker follows the busy state, and BusyChanged is raised after the buttons have
        // switched.
        ShowThinking(busy);
        BusyChanged?.Invoke();
    }

    /// <summary>A marker at the end of the transcript while the model thinks or works.</summary>
    private void ShowThinking(bool show)
    {
        // The old marker is always removed first, so showing it again replaces it rather than
        // adding a second row.
        if (_thinking is not null) MessagesPanel.Children.Remove(_thinking);
        _thinking = null;
        if (!show) return;

        var row = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 10,
            Margin = new Thickness(36, 2, 0, 2),
        };
        row.Children.Add(new ProgressRing { IsActive = true, Width = 16, Height = 16 });
        row.Children.Add(new TextBlock
        {
            Text = Loc.Get("Assistant_Working"), Style = (Style)Resources["NoteTextStyle"],
            VerticalAlignment = VerticalAlignment.Center,
        });
        _thinking = row;
        MessagesPanel.Children.Add(row);
        ScrollToEnd();
    }

    /// <summary>
    /// Model text goes through AddTurn, so it is shown and recorded only while the turn's session
    /// is still open.
    /// </summary>
    public void ShowText(string text) => AddTurn(new(EntryKind.Model, text));

    public void ShowToolCall(McpTool tool, JObject arguments) => AddTurn(new(EntryKind.Tool, Describe(tool, arguments)));

    /// <summary>Output of a turn is shown only while the session it started in is still open.</summary>
    private void AddTurn(ChatEntry entry)
    {
        // Add records into _session, which at this point is the turn's own session.
        if (_session == _turnSession) Add(entry);
    }

    public Task<Approval> ConfirmAsync(McpTool tool, JObject arguments)
    {
        // Resolved by one of the card's buttons or by Stop; the chat awaits the returned task
        // before acting on the tool call.
        var done = new TaskCompletionSource<Approval>();
        _pendingConfirms.Add(done);
        // Raised on every confirmation request; listeners decide whether the user must be alerted.
        AttentionNeeded?.Invoke();

        var what = Describe(tool, arguments);
        var stack = new StackPanel { Spacing = 8 };
        var header = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8 };
        header.Children.Add(new FontIcon
        {
            Glyph = "\uE7BA", FontSize = 14,
            Foreground = (Microsoft.UI.Xaml.Media.Brush)Application.Current.Resources["SystemFillColorCautionBrush"],
        });
        header.Children.Add(new TextBlock { Text = Loc.Get("Assistant_Confirm"), Style = (Style)Resources["NoteTextStyle"] });
        stack.Children.Add(header);
        stack.Children.Add(new TextBlock
        {
            Text = what, TextWrapping = TextWrapping.Wrap,
            Style = (Style)Application.Current.Resources["BodyStrongTextBlockStyle"],
        });

        // Running a workflow gets an extra warning line beneath the description.
        if (tool.Name == "run_workflow")
            stack.Children.Add(new TextBlock
            {
                Text = Loc.Get("Assistant_ConfirmRunWarning"), TextWrapping = TextWrapping.Wrap,
                Style = (Style)Resources["NoteTextStyle"],
            });

        // the exact arguments, one click away
        var details = arguments.ToString(Formatting.Indented);
        stack.Children.Add(new Expander
        {
            Header = Loc.Get("Assistant_Details"), HorizontalAlignment = HorizontalAlignment.Stretch,
            HorizontalContentAlignment = HorizontalAlignment.Stretch,
            Content = new ScrollViewer
            {
                MaxHeight = 220,
                Content = new TextBlock
                {
                    Text = details.Length > 6000 ? details[..6000] + "\n…" : details,
                    FontFamily = new Microsoft.UI.Xaml.Media.FontFamily("Cascadia Mono, Consolas"),
                    FontSize = 12, IsTextSelectionEnabled = true, TextWrapping = TextWrapping.Wrap,
                },
            },
        });

        var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 6 };
        var allow = new Button { Content = Loc.Get("Assistant_Allow"), Style = (Style)Application.Current.Resources["AccentButtonStyle"] };
        var always = new Button { Content = Loc.Get("Assistant_AllowChat") };
        var deny = new Button { Content = Loc.Get("Assistant_Deny") };
        buttons.Children.Add(allow);
        buttons.Children.Add(always);
        buttons.Children.Add(deny);
        stack.Children.Add(buttons);

        // TrySetResult lets only the first answer count; later clicks, or a Stop afterwards,
        // change nothing.
        allow.Click += (_, _) => done.TrySetResult(Approval.Once);
        always.Click += (_, _) => done.TrySetResult(Approval.Always);
        deny.Click += (_, _) => done.TrySetResult(Approval.Deny);

        var card = new Border { Child = stack, Style = (Style)Resources["ConfirmCardStyle"] };

        // the answer removes the card and notes the decision; the marker returns while the run goes on
        done.Task.ContinueWith(t =>
        {
            _pendingConfirms.Remove(done);
            MessagesPanel.Children.Remove(card);
            // Both Once and Always are noted as allowed, followed by the same description the card
            // showed.
            AddTurn(new(EntryKind.Note, Loc.Get(t.Result == Approval.Deny ? "Assistant_Denied"
                : "Assistant_Allowed") + " " + what));
            // The working marker returns only if the turn is still in progress; an answer arriving
            // after the turn ended adds none.
            if (_cts != null) ShowThinking(true);
        }, TaskScheduler.FromCurrentSynchronizationContext());

        // no marker while the user decides
        ShowThinking(false);
        AddElement(card);
        return done.Task;
    }

    private static string Describe(McpTool tool, JObject arguments)
    {
        // The json argument is read three ways: missing or JSON null gives null, a string is taken
        // as is, any other token becomes compact JSON text.
        var json = arguments["json"] switch
        {
            null or { Type: JTokenType.Null } => null,
            { Type: JTokenType.String } token => token.ToString(),

            var token => token.ToString(Formatting.None),
        };
        // The workflow name comes from the workflow argument, else from the json text, else it is
        // empty.
        var workflow = arguments["workflow"]?.ToString() ?? WorkflowJsonName.Read(json) ?? "";
        var phrase = tool.Name switch
        {
            "save_workflow" or "edit_workflow" => "Assistant_Tool_Save",
            "run_workflow" => "Assistant_Tool_Run",
            "set_workflow_running" => arguments["running"]?.Type == JTokenType.Boolean
                                          && (bool)arguments["running"]!
                ? "Assistant_Tool_Start" : "Assistant_Tool_Stop",
            "take_screenshot" => "Assistant_Tool_Screenshot",

            _ => "Assistant_Tool_Other",
        };
        // Unknown tools show the tool name, the others the workflow name; TrimEnd drops trailing
        // spaces and colons, which matters when that name is empty.
        return Loc.Format(phrase, phrase == "Assistant_Tool_Other" ? tool.Name : workflow)
            .TrimEnd(' ', ':');
    }

    // --- attachments ---------------------------------------------------------------------------

    private async void Attach_Click(object sender, RoutedEventArgs e)
    {
        var picker = new Windows.Storage.Pickers.FileOpenPicker
        {
            SuggestedStartLocation = Windows.Storage.Pickers.PickerLocationId.DocumentsLibrary,
        };
        // The picker offers only the file types an attachment can be built from.
        foreach (var type in AssistantAttachment.FileTypes) picker.FileTypeFilter.Add(type);
        // the picker is tied to the main window
        WinRT.Interop.InitializeWithWindow.Initialize(
            picker, WinRT.Interop.WindowNative.GetWindowHandle(Global.PubStrings.MainWindow!));

        // Cancelling the picker returns an empty list, so the loop adds nothing and the chips are
        // only redrawn.
        var files = await picker.PickMultipleFilesAsync();
        var provider = AssistantConfig.Current.Provider;
        foreach (var file in files)
        {
            // Each file is handled on its own: one that fails shows an error card and the rest are
            // still attached; the current list is passed to the factory too.
            try { _attachments.Add(AssistantAttachment.FromFile(file.Path, provider, _attachments)); }
            catch (AssistantException ex) { Show(new(EntryKind.Error, ex.Message)); }
            catch (Exception ex) when (ex is System.IO.IOException or UnauthorizedAccessException
                                       or ArgumentException)
            { Show(new(EntryKind.Error, file.Name + ": " + ex.Message)); }
        }
        ShowAttachments();
    }

    /// <summary>A screenshot of the app window.</summary>
    private async void Screenshot_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Capture and attachment errors of the two caught types show as error cards; the
            // attachment list stays as it was.
            var shot = await AppScreenshot.CaptureMainWindowAsync();
            _attachments.Add(AssistantAttachment.FromScreenshot(shot.Png, AssistantConfig.Current.Provider,
                _attachments));
            ShowAttachments();
        }
        catch (Exception ex) when (ex is AssistantException or InvalidOperationException)
        { Show(new(EntryKind.Error, ex.Message)); }
    }

    private void ShowAttachments()
    {
        // The chips are rebuilt from the list on every change instead of being updated one by one.
        AttachmentsPanel.Children.Clear();
        foreach (var file in _attachments)
        {
            var remove = new Button { Content = new FontIcon { Glyph = "\uE711", FontSize = 10 },
                Style = (Style)Resources["IconButtonStyle"], Width = 22, Height = 22 };
            ToolTipService.SetToolTip(remove, Loc.Get("Assistant_RemoveFile"));
            // Each remove button's closure holds its own attachment, takes it out of the list and
            // redraws all chips.
            remove.Click += (_, _) => { _attachments.Remove(file); ShowAttachments(); };

            var row = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 4 };
            row.Children.Add(new FontIcon
            {
                Glyph = file.Kind == AttachmentKind.Image ? "\uEB9F" : "\uE8A5",
                FontSize = 12, VerticalAlignment = VerticalAlignment.Center,
            });
            row.Children.Add(new TextBlock
            {
                Text = file.FileName, MaxWidth = 160, TextTrimming = TextTrimming.CharacterEllipsis,
                VerticalAlignment = VerticalAlignment.Center, FontSize = 12,
            });
            row.Children.Add(remove);
            AttachmentsPanel.Children.Add(new Border { Child = row, Style = (Style)Resources["ChipStyle"] });
        }
        // The chip row takes no space when nothing is attached.
        AttachmentsScroller.Visibility = _attachments.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
    }

    // --- transcript ----------------------------------------------------------------------------

    private void Add(ChatEntry entry)
    {
        // Without a session the entry is only displayed, not stored.
        _session?.Entries.Add(entry);
        Show(entry);
    }

    private void Show(ChatEntry entry)
    {
        // Note and any other kind fall through to a quiet text line indented to align with the
        // model's replies.
        UIElement element = entry.Kind switch
        {
            EntryKind.User => new Border
            {
                Style = (Style)Resources["UserBubbleStyle"],
                Child = new TextBlock
                {
                    Text = entry.Text, TextWrapping = TextWrapping.Wrap, IsTextSelectionEnabled = true,
                    LineHeight = 21,
                },
            },
            EntryKind.Model => ModelMessage(entry.Text),
            EntryKind.Tool => ToolPill(entry.Text),
            EntryKind.Error => ErrorCard(entry.Text),

            // notes are quiet, left-aligned with the assistant text
            _ => new TextBlock
            {
                Text = entry.Text, Style = (Style)Resources["NoteTextStyle"], Margin = new Thickness(36, 0, 0, 0),
            },
        };
        AddElement(element);
    }

    /// <summary>The assistant's reply: a fixed orb in the corner and the text rendered as
    /// markdown (<see cref="MarkdownView"/>).</summary>
    private UIElement ModelMessage(string text)
    {
        var grid = new Grid { ColumnSpacing = 10 };
        // A fixed 26-pixel column for the orb; the text takes the rest of the width.
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(26) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

        grid.Children.Add(new Border
        {
            Width = 26, Height = 26, CornerRadius = new CornerRadius(13), VerticalAlignment = VerticalAlignment.Top,
            Background = (Microsoft.UI.Xaml.Media.Brush)Application.Current.Resources["AccentFillColorDefaultBrush"],
            Child = new FontIcon
            {
                Glyph = "\uE99A", FontSize = 13,
                Foreground = (Microsoft.UI.Xaml.Media.Brush)Application.Current.Resources
                    ["TextOnAccentFillColorPrimaryBrush"],
            },
        });

        var column = new StackPanel { Spacing = 2 };
        column.Children.Add(MarkdownView.Render(text));

        // below the text, in the corner of the bubble — shown with the reply, not on hover
        var copy = new Button
        {
            Content = new FontIcon { Glyph = "\uE8C8", FontSize = 12 },
            Style = (Style)Resources["IconButtonStyle"], Width = 28, Height = 26, Opacity = 0.7,
        };
        ToolTipService.SetToolTip(copy, Loc.Get("Assistant_Copy"));
        copy.Click += (_, _) =>
        {
            // Copies the reply's source text, not the rendered view; the button then keeps its
            // changed icon.
            MarkdownView.CopyText(text);
            copy.Content = new FontIcon { Glyph = "\uE73E", FontSize = 12 };
        };
        column.Children.Add(copy);
        Grid.SetColumn(column, 1);
        grid.Children.Add(column);

        return grid;
    }

    /// <summary>An action the assistant performed.</summary>
    private UIElement ToolPill(string text)
    {
        var row = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 6 };
        row.Children.Add(new FontIcon
        {
            Glyph = "\uE90F", FontSize = 11,
            Foreground = (Microsoft.UI.Xaml.Media.Brush)Application.Current.Resources["TextFillColorSecondaryBrush"],
        });
        row.Children.Add(new TextBlock { Text = text, Style = (Style)Resources["NoteTextStyle"] });
        return new Border { Child = row, Style = (Style)Resources["ToolPillStyle"] };
    }

    /// <summary>A red card holding the full error, readable and selectable.</summary>
    private UIElement ErrorCard(string text)
    {
        var grid = new Grid { ColumnSpacing = 10 };
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

        grid.Children.Add(new FontIcon
        {
            Glyph = "\uE783", FontSize = 15, VerticalAlignment = VerticalAlignment.Top,
            Foreground = (Microsoft.UI.Xaml.Media.Brush)Application.Current.Resources["SystemFillColorCriticalBrush"],
            Margin = new Thickness(0, 2, 0, 0),
        });
        var message = new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, IsTextSelectionEnabled = true };
        Grid.SetColumn(message, 1);
        grid.Children.Add(message);

        return new Border { Child = grid, Style = (Style)Resources["ErrorCardStyle"] };
    }

    /// <summary>Messages go above the "working…" marker, which always sits last.</summary>
    private void AddElement(UIElement element)
    {
        // IndexOf gives -1 when the marker is not in the panel, and the element is appended
        // instead.
        var at = _thinking is null ? -1 : MessagesPanel.Children.IndexOf(_thinking);
        if (at >= 0) MessagesPanel.Children.Insert(at, element);
        else MessagesPanel.Children.Add(element);

        // the transcript becomes visible and the new bubble is scrolled into view
        ShowEmptyState();
        ScrollToEnd();
    }

    private void ScrollToEnd()
    {
        // the reply grows while it streams in, so the height is measured after the relayout
        MessagesPanel.UpdateLayout();
        Scroller.ChangeView(null, Scroller.ScrollableHeight, null);
    }

    /// <summary>Empty state with starter prompts — or, without a connection, what to do first.</summary>
    private void ShowEmptyState()
    {
        // Empty means no rows at all; the working marker alone counts as a row and hides the empty
        // state.
        var empty = MessagesPanel.Children.Count == 0;
        EmptyState.Visibility = empty ? Visibility.Visible : Visibility.Collapsed;
        Scroller.Visibility = empty ? Visibility.Collapsed : Visibility.Visible;
        if (!empty) return;

        // no key yet: the empty state offers the key setup instead of the suggested prompts
        var problem = AssistantConfig.Current.Problem;
        // A missing key gets the inline key setup; any other problem shows its message with a
        // button to the settings.
        var keyMissing = problem == "Settings_Assistant_NoKey";
        EmptyText.Text = keyMissing ? Loc.Get("Assistant_SetupText") : Loc.Get(problem ?? "Assistant_Empty");
        OpenSettingsButton.Visibility = problem != null && !keyMissing ? Visibility.Visible : Visibility.Collapsed;
        KeySetup.Visibility = keyMissing ? Visibility.Visible : Visibility.Collapsed;
        if (keyMissing) ShowKeySetup();
        // Cleared on every call so repeated refreshes do not pile up suggestion buttons; with a
        // problem none are offered.
        Suggestions.Children.Clear();
        if (problem is not null) return;

        // Three starter prompts, each paired with an icon glyph and a localized text.
        foreach (var (glyph, key) in new[]
             {
                 ("\uE8FD", "Assistant_Suggest1"), ("\uE9D9", "Assistant_Suggest2"), ("\uE710", "Assistant_Suggest3"),
             })
        {
            var prompt = Loc.Get(key);
            var row = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 10 };
            row.Children.Add(new FontIcon { Glyph = glyph, FontSize = 14, Foreground = (Microsoft.UI.Xaml.Media.Brush)Application.Current.Resources["AccentTextFillColorPrimaryBrush"] });
            row.Children.Add(new TextBlock { Text = prompt, TextWrapping = TextWrapping.Wrap });
            var suggestion = new Button { Content = row, Style = (Style)Resources["SuggestionStyle"] };
            suggestion.Click += (_, _) =>
            {
                // the whole starter prompt goes out as one message, right away
                InputBox.Text = prompt;
                Send();
            };
            Suggestions.Children.Add(suggestion);
        }
    }

    private void OpenSettings_Click(object sender, RoutedEventArgs e)
        => (Global.PubStrings.MainWindow as Main)?.ShowSettings();

    // --- first-run key setup (the empty state, shown without a connection) ---------------------

    private bool _setupLoading;

    /// <summary>Fills the provider list once and selects the configured provider —
    /// saving the key here makes the provider the active one.</summary>
    private void ShowKeySetup()
    {
        // The flag keeps SelectionChanged from reacting to the programmatic selection below;
        // finally clears it even when loading throws.
        _setupLoading = true;
        try
        {
            // The list and the texts are filled on the first call only, when the combo box is
            // still empty.
            if (SetupProvider.Items.Count == 0)
            {
                foreach (var each in AiProviders.All) SetupProvider.Items.Add(each.Name);
                SetupKey.PlaceholderText = Loc.Get("Assistant_SetupKey");
                SetupKeyLink.Content = Loc.Get("Assistant_SetupGetKey");
                SetupSave.Content = Loc.Get("Assistant_SetupSave");
                SetupNote.Text = Loc.Get("Assistant_SetupNote");
            }

            var provider = AiProviders.Get(AppSettings.Current.AssistantProvider);
            // IndexOf gives -1 when the provider is not in the list, which leaves nothing
            // selected.
            SetupProvider.SelectedIndex = AiProviders.All.ToList().IndexOf(provider);
            ShowSetupProvider(provider);
        }
        finally
        {
            _setupLoading = false;
        }
    }

    private void ShowSetupProvider(AiProvider provider)
    {
        // The get-a-key link shows only for providers with a KeyUrl; new Uri throws when that text
        // is not a valid absolute address.
        SetupKeyLink.NavigateUri = provider.KeyUrl.Length > 0 ? new Uri(provider.KeyUrl) : null;
        SetupKeyLink.Visibility = provider.KeyUrl.Length > 0 ? Visibility.Visible : Visibility.Collapsed;
        // An error from the previous attempt is hidden when the provider changes.
        SetupError.Visibility = Visibility.Collapsed;
    }

    private void SetupProvider_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Ignored while ShowKeySetup loads the list and when the selection is cleared.
        if (_setupLoading || SetupProvider.SelectedIndex < 0) return;
        ShowSetupProvider(AiProviders.All[SetupProvider.SelectedIndex]);
    }

    private void SetupKey_KeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key == VirtualKey.Enter)
        {
            // Marking Enter handled keeps it from going further once the save has run.
            e.Handled = true;
            SetupSave_Click(sender, e);
        }
    }

    /// <summary>Stores the key; the provider becomes the active connection.</summary>
    private void SetupSave_Click(object sender, RoutedEventArgs e)
    {
        if (SetupProvider.SelectedIndex < 0) return;
        var provider = AiProviders.All[SetupProvider.SelectedIndex];

        var key = SetupKey.Password.Trim();
        // Providers without NeedsKey may save with an empty key: nothing is stored and only the
        // active provider changes.
        if (provider.NeedsKey && key.Length == 0)
        {
            SetupError.Text = Loc.Get("Assistant_SetupKeyMissing");
            SetupError.Visibility = Visibility.Visible;
            return;
        }

        var settings = AppSettings.Current;
        try
        {
            // A failure to store the key shows its message and leaves the settings untouched.
            if (key.Length > 0) AssistantKeys.Set(provider.Id, key);
        }
        catch (Exception ex)
        {
            SetupError.Text = ex.Message;
            SetupError.Visibility = Visibility.Visible;
            return;
        }

        // Model and base address are reset only when the provider changes, so values set for the
        // previous provider do not carry over.
        if (settings.AssistantProvider != provider.Id)
        {
            settings.AssistantProvider = provider.Id;
            settings.AssistantModel = "";
            settings.AssistantBaseUrl = "";
        }
        // Saved even when the provider was already active, after a new key was stored.
        settings.Save();
        // The log names the provider only; the key itself is not written.
        App.Logger?.Log(LogLevel.Edit, "Settings", "AI assistant", "API key saved in the chat (" + provider.Name + ")");

        SetupKey.Password = "";
        // Tells config listeners to refresh from the new settings; this method does not redraw the
        // empty state itself.
        AssistantConfig.RaiseChanged();
        FocusInput();
    }
}
