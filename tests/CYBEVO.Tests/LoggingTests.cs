/*
 * Checks that LoggerService masks the password value in a message but keeps other values, raises
 * LogAdded once, and stores that same entry object in its history.
 */
using CYBEVO.Services;
using Xunit;

namespace CYBEVO.Tests;

public class LoggingTests
{
    [Fact]
    public void Log_RedactsSecrets_RaisesLogAdded_AndKeepsTheEntry()
    {
        var logger = new LoggerService();
        var added = new List<LogEntry>();
        logger.LogAdded += (_, e) => added.Add(e);

        logger.Log(LogLevel.Error, "Invoices", "Login failed", "{\"password\":\"hunter22\",\"user\":\"bob\"}");

        var entry = Assert.Single(added);
        Assert.Equal(LogLevel.Error, entry.Level);
        Assert.Equal("Invoices", entry.Source);
        Assert.DoesNotContain("hunter22", entry.Message);
        Assert.Contains("***", entry.Message);
        Assert.Contains("bob", entry.Message);
        Assert.Same(entry, Assert.Single(logger.GetAllLogs()));
    }
}
