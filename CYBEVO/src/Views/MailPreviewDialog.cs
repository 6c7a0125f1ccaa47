#nullable enable

using System.Collections.Generic;
using CYBEVO.Plugins.Actions;

namespace CYBEVO.Views;

/// <summary>The message a Send action proposes: recipients, subject and HTML body, with its
/// attachments and inline images.</summary>
internal sealed record MailPreviewMail(
	string From,
	string To,
	string Cc,
	string Bcc,
	string Subject,
	string Html,
	IReadOnlyList<(string Name, string Path)> Attachments,
	IReadOnlyList<InlineImage> Images);

/// <summary>Result of a preview: the outcome, plus the message as it stood when it closed.</summary>
internal sealed record MailPreviewAnswer(
	MailPreviewOutcome Outcome,
	string To,
	string Cc,
	string Bcc,
	string Subject,
	string Html)
{
	/// <summary>Whether anything was changed from the proposed message.</summary>
	public bool Edited(MailPreviewMail mail)
	{
		// Recipients and subject are compared by value with ordinal string equality, so a change
		// only in letter case or whitespace counts as an edit. From is not part of the answer, so
		// it never counts.
		return Html != null || To != mail.To || Cc != mail.Cc || Bcc != mail.Bcc || Subject != mail.Subject;
	}
}
