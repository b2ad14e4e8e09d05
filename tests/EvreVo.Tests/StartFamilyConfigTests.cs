extern alias StartFamilyExe;
using System;
using System.IO;
using Xunit;
using SF = StartFamilyExe::StartFamily.DataInfoManager;

namespace EvreVo.Tests
{
    public class StartFamilyConfigTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        readonly string old = SF.m_strDataDirectory;

        public StartFamilyConfigTests()
        {
            Directory.CreateDirectory(dir);
            SF.m_strDataDirectory = dir;
        }

        public void Dispose()
        {
            SF.m_strDataDirectory = old;
            Directory.Delete(dir, true);
        }

        [Fact]
        public void GetConfigCreatesDefaultBackupTimeFile()
        {
            Assert.False(SF.ExistINIFile("PCConfig.INI"));
            Assert.Equal("24", SF.GetConfig("AutoBackupEnd"));
            Assert.True(SF.ExistINIFile("PCConfig.INI"));
            Assert.Equal(new[] { "[BackupTime]", "AutoBackupStart=0", "AutoBackupEnd=24" }, File.ReadAllLines(Path.Combine(dir, "PCConfig.INI")));
            Assert.Equal("0", SF.GetConfig("AutoBackupStart"));
        }

        // An existing file is read as is, only from [BackupTime], where ModifyConfig writes.
        [Fact]
        public void LookupsAndModifyConfig()
        {
            Assert.Null(SF.GetConfig(""));
            Assert.False(SF.ExistINIFile("PCConfig.INI"));
            File.WriteAllText(Path.Combine(dir, "PCConfig.INI"), "[Param]\r\nAutoBackupStart=9\r\n[BackupTime]\r\nAutoBackupEnd=6\r\n");
            Assert.Equal("6", SF.GetConfig("AutoBackupEnd"));
            Assert.Equal("", SF.GetConfig("AutoBackupStart"));
            Assert.Equal("", SF.GetConfig("Unknown"));

            SF.ModifyConfig("AutoBackupEnd", "");
            Assert.Equal("6", SF.GetConfig("AutoBackupEnd"));
            SF.ModifyConfig("AutoBackupEnd", "3");
            Assert.Equal("3", SF.GetConfig("AutoBackupEnd"));
            Assert.Equal("9", SF.IniReadValue("Param", "AutoBackupStart"));

            File.WriteAllText(Path.Combine(dir, "Config.INI"), "[BackupTime]\r\nAutoBackupEnd=5\r\n");
            Assert.Equal("5", SF.IniReadValue1(dir, "BackupTime", "AutoBackupEnd"));
        }
    }
}
