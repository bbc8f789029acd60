/*
 * Scores a data source's security settings and renders the result as an HTML page. The checks
 * collected depend on the kind of source: the settings checks only where the source supports data
 * source settings, then master key, offline mode and HTTPS checks where they apply. ExportToHtml
 * turns the resulting entity into a page through HtmlWriter: a row with the overall score, a row
 * with a pie for each category that has checks, then a table of the checks that fall short.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The security dashboard of a data source: its settings scored by the security checks, and
    /// the page that shows the score, one pie a part and the advice for each weak setting.
    /// </summary>
    public static class SecurityDashboardService
    {
        /// <summary>
        /// The checks of the settings of the current data source.
        /// </summary>
        public static SecurityDashboardInfoEntity GetSecurityDashboardInfo()
            => GetSecurityDashboardInfo(DataSourceService.DataSource, DataSourceService.DataSourceSettings);

        /// <summary>
        /// The checks of the settings the data source has, as its kind tells: its data source
        /// settings (<paramref name="settings"/>), its master key, its offline mode, the address of
        /// its server.
        /// </summary>
        public static SecurityDashboardInfoEntity GetSecurityDashboardInfo(BaseConnectionDataSource dataSource, DataSourceSettings settings)
        {
            // A null data source, or one without settings support, starts from an empty entity, so
            // only the kind-specific checks below are added.
            var info = dataSource?.IsDataSourceSettingsSupported == true ? GetSecurityDashboardInfo(settings) : new SecurityDashboardInfoEntity();
            if (dataSource?.SupportMasterKey == true)
            {
                // Only an SQLite source is asked whether it has a master key; any other source
                // that supports one passes false.
                info.AddWeakness(new SecurityWeaknessMasterkeyConfigured((dataSource as SQLiteConnectionDataSource)?.HasMasterKey == true));
            }

            if (dataSource?.SupportOfflineMode == true)
            {
                // Offline use counts as allowed for every mode except Disable and DisableOffline.
                info.AddWeakness(new SecurityWeaknessAllowOffline(dataSource.OfflineMode is not (OfflineMode.Disable or OfflineMode.DisableOffline)));
            }

            if (((dataSource as RDMSConnectionDataSource)?.Server ?? (dataSource as HubConnectionDataSource)?.HubHost) is { } address)
            {
                info.AddWeakness(new SecurityWeaknessHttpsEnabled(address.StartsWith("https://", System.StringComparison.OrdinalIgnoreCase)));
            }

            return info;
        }

        public static SecurityDashboardInfoEntity GetSecurityDashboardInfo(DataSourceSettings settings)
        {
            // settings is read without a null check, so callers must pass an instance.
            var info = new SecurityDashboardInfoEntity();
            // The setting is negated, so the argument is true when password variables are allowed.
            info.AddWeakness(new SecurityWeaknessAllowPasswordVariable(!settings.DisablePasswordVariable));
            info.AddWeakness(new SecurityWeaknessLegacySecurity(settings.UseLegacySecurity));
            info.AddWeakness(new SecurityWeaknessPasswordStrengthEngine(settings.PasswordStrengthMethod));
            info.AddWeakness(new SecurityWeaknessMinimalVersion(settings));
            return info;
        }

        /// <summary>
        /// The dashboard page: the overall score, then a pie of each part that has checks, then the
        /// weak settings with their advice.
        /// </summary>
        public static string ExportToHtml(SecurityDashboardInfoEntity info)
        {
            // The first row is a single panel showing "score / max", coloured by level. The second
            // row has one pie for each of Security and Datasource that has at least one check; a
            // category with no checks gets no pie.
            var rows = new[]
            {
                new HtmlDashboardRow(
                    new HtmlDashboardSimplePanel(UIResources.lblSecurityScore, SvgNames.Vault, $"{info.TotalScore} / {info.TotalScoreMax}", GetColor(info.SecurityDashboardLevelResult), null, LocalizationManager.GetEnumText(info.SecurityDashboardLevelResult))),
                new HtmlDashboardRow(new[] { SecurityReportCategory.Security, SecurityReportCategory.Datasource }.Where(category => info.Weakness.Any(weakness => weakness.Category == category)).Select(category => CreatePie(info.GetCategorySpecificEntity(category), LocalizationManager.GetEnumText(category))).ToArray()),
            };

            using (var stream = new MemoryStream())
            {
                var writer = new HtmlWriter(stream);
                using (writer.PushTag("html"))
                {
                    writer.WriteLine("<head><meta charset=\"utf-8\"></head>");
                    using (writer.PushTag("body"))
                    {
                        foreach (var row in rows)
                        {
                            using (writer.PushTag("div", null, "row"))
                            {
                                // Each row becomes a div with class "row"; panels that are not
                                // visible are left out.
                                foreach (var panel in row.Panels.Where(panel => panel.Visible))
                                {
                                    WritePanel(writer, panel);
                                }
                            }
                        }

                        using (writer.PushTag("table", null, "weaknesses"))
                        {
                            // Lists only the checks scoring below their maximum, the largest
                            // ScoreMax first. The sort is stable, so ties keep their check order.
                            // Severity serves as both the row's CSS class and its localized label.
                            foreach (var weakness in info.Weakness.Where(weakness => weakness.Score < weakness.ScoreMax).OrderByDescending(weakness => weakness.ScoreMax))
                            {
                                writer.WriteLine($"<tr class=\"{weakness.Severity}\"><td>{Encode(weakness.Name)}</td><td>{LocalizationManager.GetEnumText(weakness.Severity)}</td><td>{Encode(weakness.RecommendationMessage)}</td></tr>");
                            }
                        }
                    }
                }

                // Every tag scope has closed by this point, so the stream holds the finished page.
                // It is read as UTF-8, matching the meta charset written in the head.
                var html = Encoding.UTF8.GetString(stream.ToArray());
                writer.Dispose();
                return html;
            }
        }

        private static HtmlDashboardPieChartSmallPanel CreatePie(SecurityDashboardInfoEntity part, string title)
        {
            // AverageScore is treated as a fraction: 0.75 gives a 75 percent slice in the level
            // colour and a grey slice for the remaining 25.
            var percent = (float)(part.AverageScore * 100);
            var color = GetColor(part.SecurityDashboardLevelResult);
            return new HtmlDashboardPieChartSmallPanel(title, part.TotalScore, LocalizationManager.GetEnumText(part.SecurityDashboardLevelResult), color, null,
                new HtmlDashboardPieChartValue(title, percent, color),
                new HtmlDashboardPieChartValue(string.Empty, 100 - percent, Daldevel.Drawing.Color.FromArgb(220, 220, 220)));
        }

        /// <summary>
        /// Null is encoded as empty text.
        /// </summary>
        private static string Encode(string value) => WebUtility.HtmlEncode(value ?? string.Empty);

        /// <summary>
        /// Any level other than the four named here is drawn red.
        /// </summary>
        private static Daldevel.Drawing.Color GetColor(SecurityDashboardLevelResult level) => level switch
        {
            SecurityDashboardLevelResult.Optimal => Daldevel.Drawing.Color.FromArgb(46, 160, 67),
            SecurityDashboardLevelResult.Good => Daldevel.Drawing.Color.FromArgb(120, 180, 40),
            SecurityDashboardLevelResult.Medium => Daldevel.Drawing.Color.FromArgb(230, 160, 20),
            SecurityDashboardLevelResult.Deficient => Daldevel.Drawing.Color.FromArgb(220, 90, 30),
            _ => Daldevel.Drawing.Color.FromArgb(200, 40, 40),
        };

        /// <summary>
        /// A pie is drawn as a conic gradient of its slices.
        /// </summary>
        private static void WritePanel(HtmlWriter writer, HtmlDashboardPanel panel)
        {
            // Every panel gets a div with its encoded title; panel types other than the two
            // handled below show only the title.
            using (writer.PushTag("div", null, "panel"))
            {
                writer.WriteLine($"<div class=\"title\">{Encode(panel.Title)}</div>");
                switch (panel)
                {
                    case HtmlDashboardSimplePanel simple:
                        // The SVG icon is inserted as raw markup, while the value text is encoded.
                        writer.WriteLine($"<div class=\"value\" style=\"color: {simple.Color.ToHtml()}\">{ImageResources.GetSvgRaw(simple.SvgIconName)}{Encode(simple.Value)}</div>");
                        writer.WriteLine($"<div class=\"details\">{Encode(simple.Details)}</div>");
                        break;
                    case HtmlDashboardPieChartSmallPanel pie:
                        // start carries over from slice to slice, so each slice begins where the
                        // previous one ended: 75 and 25 give "green 0% 75%, grey 75% 100%".
                        // ToArray runs the lambda once per value, in order. Invariant culture
                        // keeps the decimal point a dot.
                        var start = 0f;
                        var stops = pie.Values.Select(value =>
                        {
                            var stop = $"{value.Color.ToHtml()} {start.ToString(System.Globalization.CultureInfo.InvariantCulture)}% {(start + value.Percent).ToString(System.Globalization.CultureInfo.InvariantCulture)}%";
                            start += value.Percent;
                            return stop;
                        }).ToArray();
                        writer.WriteLine($"<div class=\"pie\" style=\"width: 64px; height: 64px; border-radius: 50%; background: conic-gradient({string.Join(", ", stops)})\"></div>");
                        writer.WriteLine($"<div class=\"value\" style=\"color: {pie.Color.ToHtml()}\">{pie.Score} - {Encode(pie.SecurityLevel)}</div>");
                        break;
                }
            }
        }
    }
}
