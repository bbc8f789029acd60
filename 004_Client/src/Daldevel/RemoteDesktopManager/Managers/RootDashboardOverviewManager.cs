/*
 * Builds the HTML of the root dashboard by collecting data from the current engine and data source
 * and rendering a Handlebars template. GenerateHtml is the only public entry point; it reads the
 * connections and, on a full load against a server data source, the PAM checkouts and pending
 * access requests. It passes them to four generators: warnings, info cards, entry cards and pie
 * cards. Most generators are lazy iterators that GenerateHtml materialises with ToArray, so each
 * one reads managers such as OptionManager, ConnectionManager and SecurityManager while the page
 * is built. The expired and expiring lists are computed once and shared, so the counts on the info
 * cards match the entry cards.
 */
using Daldevel.Drawing;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Licenses;
using Daldevel.RemoteDesktopManager.Business.Areas;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using System;
using Daldevel.RemoteDesktopManager.Plugins;
using HandlebarsDotNet;
using Daldevel.VisualWebView;
using System.Drawing.Imaging;
using Daldevel.CreateDatabase;
using Resources = Daldevel.RemoteDesktopManager.Properties.Resources;
using Daldevel.Server.Pam.Dto;
using Daldevel.Server.Managers.Pam.Enums;
using System.Linq;
using System.Reactive.Disposables;
using System.Text.RegularExpressions;
using System.Windows;
using Daldevel.HandleBarHelpers;
using Daldevel.RemoteDesktopManager.Plugins.BuiltIn.AutomationAPI.BLL;
using RemoteDesktopManager.Plugins.BuiltIn.AutomationAPI;
using Daldevel.RemoteDesktopManager.Plugins.BuiltIn.AutomationAPI.Mappers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Class that manages the items displayed in the root dashboard
    /// </summary>
    public static class RootDashboardOverviewManager
    {
        /// <summary>
        /// True only outside the private vault and only when ConnectionStateManager reports
        /// checkout support. Both the checked-out info card and the checkouts entry card depend on
        /// it, so the two appear or disappear together.
        /// </summary>
        private static bool IsCheckoutSupported
        {
            get { return !PrivateConnectionManager.IsCurrent && ConnectionStateManager.IsCheckoutSupported; }
        }

        /// <summary>
        /// Builds one card that lists every given request, each with Approve and Reject buttons.
        /// The buttons are protocol-handler URIs carrying the request ID, so clicking one routes
        /// the action back through ProtocolHandlerManager rather than through this page. Only
        /// called when the array is non-empty.
        /// </summary>
        private static DashboardEntryCard GenerateAccessRequestsCard(AccessRequestEntity[] accessRequests)
        {
            var dashboard = new List<RemoteDesktopManager.Business.DashboardEntryItem>();
            foreach (var request in accessRequests)
            {
                // The subtitle always starts with the requested duration. The second half names
                // the requester for requests made by others, or shows a waiting-for-processing
                // label when the current user made the request.
                string subtitle;
                if (!TemporaryAccessManager.IsRequestedByCurrentUser(request))
                {
                    subtitle = string.Format(UIResources.lblAccessDurationX, request.RequestedDurationDisplay) + " | " + string.Format(UIResources.lblRequestedByX, request.RequestedLoggedUserName);
                }
                else
                {
                    subtitle = string.Format(UIResources.lblAccessDurationX, request.RequestedDurationDisplay) + " | " + UIResources.lblWaitingProcess;
                }
                // The title joins the localized action name with the connection found by ID in the
                // data source engine. If FindConnection returns null, string interpolation yields
                // an empty string, so the title ends right after the dash.
                dashboard.Add(new RemoteDesktopManager.Business.DashboardEntryItem()
                {
                    Title = $"{LocalizationManager.GetEnumText(request.RequestedAction)} - {(EngineCurrencyManager.DataSourceEngine.FindConnection(request.ConnectionID))}",
                    Details = subtitle,
                    SVGData = ImageResources.GetSvgRaw(SvgNames.TemporaryAccess, ImagePaletteType.AccessRequest_Row),
                    ActionButtons = new[]
                    {
                        new ActionButton
                        {
                            // Both buttons are added to every item, whichever branch built the
                            // subtitle.
                            Url = ProtocolHandlerManager.GenerateAccessRequestUri(ProtocolHandlerAction.Approve, request.ID),
                            LinkMessage = LocalizationManager.GetEnumText(ProtocolHandlerAction.Approve),
                            SVGData = ImageResources.GetSvgRaw(SvgNames.Accept, ImagePaletteType.MultiState_Checkout),
                        },
                        new ActionButton
                        {
                            Url = ProtocolHandlerManager.GenerateAccessRequestUri(ProtocolHandlerAction.Reject, request.ID),
                            LinkMessage = LocalizationManager.GetEnumText(ProtocolHandlerAction.Reject),
                            SVGData = ImageResources.GetSvgRaw(SvgNames.Delete, ImagePaletteType.Delete_Row),
                        },
                    }
                });
            }

            return new DashboardEntryCard
            {
                Title = UIResources.gbPendingAccessRequests,
                Items = dashboard.ToArray(),
            };
        }

        /// <summary>
        /// Collects the banner warnings in this order: license warnings, an HTTP server warning, a
        /// SQLite-on-network-drive warning and a legacy-security warning. Warnings whose Id was
        /// hidden earlier are then removed. Each warning's Id is the key used both by its "don't
        /// show again" button and by the final hidden filter, so the two must be built from the
        /// same string.
        /// </summary>
        private static DashboardWarning[] GenerateDashboardWarnings()
        {
            List<DashboardWarning> warnings = new List<DashboardWarning>();
            // The user option turns off only the license warnings. The data source warnings below
            // are still collected.
            if (!OptionManager.Options.DisableLicensesWarnings)
            {
                // Distinct collapses repeats, because GetLicenseWarnings can yield the same type
                // once per license. Without it, two expired licenses would produce two identical
                // banners with the same Id.
                foreach (var licenseWarningType in GetLicenseWarnings().Distinct())
                {

                    DashboardWarning warning = null;
                    switch (licenseWarningType)
                    {
                        case LicenseWarningType.Invalid:
                        case LicenseWarningType.ExpiringSoon:
                            {
                                // The Id for Invalid and ExpiringSoon is built from a hash of the
                                // registration serial, computed with 10000 iterations. Hiding it
                                // therefore applies only to that serial, and registering a
                                // different serial produces a new Id that is not hidden. Both
                                // types share this Id, so hiding one hides the other.
                                string licenseWarningId = string.Format("{0}-{1}", "LicensesWarning", Cryptography.Managed.HashPassword(System.Text.Encoding.UTF8.GetBytes(RegistrationManager.Serial), 10000));
                                warning = new DashboardWarning
                                {
                                    Id = licenseWarningId,
                                    Message = RegistrationManager.GetLicenseWarningMessage(licenseWarningType),
                                    ActionButtons = new[]
                                    {
                                        new ActionButton
                                        {
                                            Url = ProtocolHandlerManager.GenerateUriAction(ProtocolHandlerAction.License),
                                            LinkMessage = UIResources.lblRegisterProduct,
                                        },
                                        new ActionButton
                                        {
                                            Url = ProtocolHandlerManager.GenerateUriAction(ProtocolHandlerAction.HideWarning, licenseWarningId),                                            
                                            LinkMessage = UIResources.lblDontShowThisMessageAgain,
                                        },
                                    },
                                };
                            }
                            break;
                        case LicenseWarningType.Expiring:
                            {
                                // The Expiring and Expired warnings are skipped while offline. In
                                // that case warning stays null and the null check below drops it.
                                if (!OfflineManager.IsOffline)
                                {
                                    // Unlike the serial-based Id above, this fixed Id means a hide
                                    // survives any license change.
                                    string licenseWarningId = "LicensesExpiring-EEC64947-AF55-43EA-959B-7E7E132A5C5E";
                                    warning = new DashboardWarning
                                    {
                                        Id = licenseWarningId,
                                        Message = RegistrationManager.GetLicenseWarningMessage(licenseWarningType),
                                        ActionButtons = new[]
                                        {
                                            new ActionButton
                                            {
                                                Url = ProtocolHandlerManager.GenerateUriAction(ProtocolHandlerAction.Licenses),
                                                LinkMessage = UIResources.lblShowLicenses,
                                            },                                            
                                            new ActionButton
                                            {
                                                Url = ProtocolHandlerManager.GenerateUriAction(ProtocolHandlerAction.HideWarning, licenseWarningId),
                                                LinkMessage = UIResources.lblDontShowThisMessageAgain,
                                            },
                                        },
                                    };
                                }
                            }
                            break;
                        case LicenseWarningType.Expired:
                            {
                                if (!OfflineManager.IsOffline)
                                {
                                    string licenseWarningId = "LicensesExpired-69EB2FF2-F983-4543-9E5B-6CBD7B4513BC";
                                    warning = new DashboardWarning
                                    {
                                        Id = licenseWarningId,
                                        Message = RegistrationManager.GetLicenseWarningMessage(licenseWarningType),
                                        ActionButtons = new[]
                                        {
                                            new ActionButton
                                            {
                                                Url = ProtocolHandlerManager.GenerateUriAction(ProtocolHandlerAction.Licenses),
                                                LinkMessage = UIResources.lblShowLicenses,
                                            },  
                                            new ActionButton
                                            {
                                                Url = ProtocolHandlerManager.GenerateUriAction(ProtocolHandlerAction.HideWarning, licenseWarningId),
                                                LinkMessage = UIResources.lblDontShowThisMessageAgain,
                                            },
                                        },
                                    };
                                }
                            }
                            break;
                    }

                    // The Expiring and Expired cases leave warning null when offline, and any
                    // other enum value matches no case. Both outcomes reach this check and add
                    // nothing.
                    if (warning != null)
                    {
                        warnings.Add(warning);
                    }
                }
            }
            
            // The data source type and the runtime type are both tested. If the type says server
            // but the object is not an RDMSConnectionDataSource, no HTTP warning is produced.
            if (ConnectionManager.DataSource.DataSourceType == DataSourceType.RemoteDesktopManager)
            {
                if (ConnectionManager.DataSource is RDMSConnectionDataSource rdm)
                {
                    if (rdm.Server != null && rdm.Server.StartsWith("http://"))
                    {
                        warnings.Add(new DashboardWarning
                        {
                            Id = $"HttpWarning-{rdm.ID}",
                            Message = MsgResources.HttpConnectionsAreInsecureConsiderConfiguringTls,
                            ActionButtons = new[]
                            {
                                new ActionButton
                                {
                                    // The help link carries the campaign value from
                                    // TrackingManager appended after a semicolon.
                                    Url = ProtocolHandlerManager.GenerateUriAction(ProtocolHandlerAction.Url, $"https://links.example/redirection/67e15cc2-0f73-4766-97e3-1447d1c28434;{TrackingManager.CampaignDVLS}"),
                                    LinkMessage = UIResources.lblLearnMore,
                                },                                    
                                new ActionButton
                                {
                                    Url = ProtocolHandlerManager.GenerateUriAction(ProtocolHandlerAction.HideWarning, $"HttpWarning-{rdm.ID}"),
                                    LinkMessage = UIResources.lblDontShowThisMessageAgain,
                                },
                            },
                        });
                    }
                }
            }

            // The SQLite warning is built the same way as the server check: enum test first, then
            // a type pattern to reach the database path.
            if (ConnectionManager.DataSource.DataSourceType == DataSourceType.SQLite)
            {
                if (ConnectionManager.DataSource is SQLiteConnectionDataSource file)
                {
                    // The expanded path is made absolute before the network-drive test, so a
                    // relative path is resolved against the current directory first. This warning
                    // has no action buttons, so the page offers no "don't show again" link for it,
                    // though the hidden filter still applies by Id.
                    if (SQLiteHelper.IsNetworkDrive(Path.GetFullPath(file.DatabasePathExpanded)))
                    {
                        warnings.Add(new DashboardWarning
                        {
                            Id = $"NetworkDriveWarning-{file.ID}",
                            Message = MsgResources.UsingSQLiteOverANetworkDriveIsNotRecommended,
                        });
                    }
                }
            }

            var dataSource = ConnectionManager.DataSource;
            // All five conditions must hold: the user is an administrator, security exists,
            // security is supported, security groups are supported, and the data source settings
            // still use legacy security. The null check on Security must stay before the property
            // reads.
            if (SecurityManager.IsAdministrator && dataSource.Security != null && dataSource.Security.IsSupported && dataSource.Security.IsSecurityGroupSupported && ConnectionManager.DataSourceSettings.UseLegacySecurity)
            {
                warnings.Add(new DashboardWarning
                {
                    Id = $"LegacySecurity-{dataSource.ID}",
                    Message = MsgResources.LegacySecurityRemovedSoon,
                    ActionButtons = new[]
                    {
                        new ActionButton
                        {
                            LinkMessage = UIResources.butHelp,
                            Url = ProtocolHandlerManager.GenerateUriAction(ProtocolHandlerAction.Url, $"https://links.example/redirection/8cf601ac-9aad-4d04-9038-1c836fdf137b;{TrackingManager.CampaignHelp}"),
                        }
                    }
                });
            }

            // Filtering happens last, after every warning is built, so hidden warnings still cost
            // their construction. Those built with a serial hash still pay the 10000-iteration
            // hash on each render.
            return warnings.Where(x => !DashboardWarningManager.WarningIsHidden(x.Id)).ToArray();
        }

        /// <summary>
        /// Lazily yields the entry cards in a fixed order: PAM checkouts, access requests, upcoming
        /// tasks, local checkouts, expired entries, then expiring entries. A card is yielded only
        /// when it has data. The three server lists may be null, but connections must be non-null
        /// whenever checkout is supported, because Where is called on it.
        /// </summary>
        private static IEnumerable<DashboardEntryCard> GenerateEntriesCards(
            Connection[] connections, 
            Connection[] expiringConnections, 
            Connection[] expiredConnections,
            PamCheckout[] pamCheckouts,
            AccessRequestEntity[] accessRequests,
            TodoEntity[] upcomingTodos
        )
        {
            // The card is yielded when any checkout exists, even though GeneratePamCheckOutCard
            // may then filter every one out and return a card with no items.
            if (pamCheckouts != null && pamCheckouts.Any())
            {
                yield return GeneratePamCheckOutCard(pamCheckouts);
            }

            if (accessRequests != null && accessRequests.Any())
            {
                yield return GenerateAccessRequestsCard(accessRequests);
            }
            
            if (upcomingTodos != null && upcomingTodos.Any())
            {
                yield return GenerateUpcomingTodoCard(upcomingTodos);
            }

            // The checkouts card lists every checked-out connection with no cap, unlike the two
            // expiry cards below.
            if (IsCheckoutSupported)
            {
                // The true argument is passed as-is to ConnectionStateManager.IsCheckedOut. The
                // result is materialised so the length test and the Select work on the same
                // snapshot.
                var checkedOutConnections = connections.Where(c => ConnectionStateManager.IsCheckedOut(c, true)).ToArray();
                if (checkedOutConnections.Length > 0)
                {
                    yield return new DashboardEntryCard
                    {
                        Title = UIResources.lblCheckouts,
                        Items = checkedOutConnections.Select(x => new DashboardEntryItem
                        {
                            Title = x.Name,
                            Details = x.GroupMain,
                            Url = ProtocolHandlerManager.GenerateUri(x, ProtocolHandlerAction.OpenEntry),
                            ImageData = HtmlExportManager.GetImageFromConnection(x),
                        }).ToArray(),
                    };
                }
            }

            // The null-conditional length makes a null array compare as false, so no card is
            // produced.
            if (expiredConnections?.Length > 0)
            {
                // Only the first 50 entries are shown. The title suffix from GetXOfY reports the
                // cap: with 120 expired entries, the suffix is formatted from XofY with 50 and
                // 120, and with 50 or fewer it is empty.
                yield return new DashboardEntryCard
                {
                    Title = UIResources.gbExpiredEntries + GetXOfY(expiredConnections, 50),
                    Items = expiredConnections.Take(50).Select(x => new DashboardEntryItem
                    {
                        Title = x.Name,
                        Details = x.GroupMain,
                        Url = ProtocolHandlerManager.GenerateUri(x, ProtocolHandlerAction.OpenEntry),
                        ImageData = HtmlExportManager.GetImageFromConnection(x),
                    }).ToArray(),
                };
            }

            // The expiring card's title also names the notification window in days from the option
            // service. Each item's Value shows the days left for that entry.
            if (expiringConnections?.Length > 0)
            {
                yield return new DashboardEntryCard
                {
                    Title = $"{UIResources.gbExpiringEntries} - {BusinessManager.OptionService.NotificationExpiringDays} {UIResources.lblDaysLowercase}{GetXOfY(expiringConnections, 50)}",
                    Items = expiringConnections.Take(50).Select(x => new DashboardEntryItem
                    {
                        Title = x.Name,
                        Value = $"{ConnectionStatusManager.GetExpirationDays(x)} {UIResources.lblDaysLowercase}",
                        Details = x.GroupMain,
                        Url = ProtocolHandlerManager.GenerateUri(x, ProtocolHandlerAction.OpenEntry),
                        ImageData = HtmlExportManager.GetImageFromConnection(x),
                    }).ToArray(),
                };
            }
        }

        /// <summary>
        /// Yields one sector per entry type that has a positive count. Each sector's percent is
        /// that count over the total of entries plus groups. Nothing is yielded when the engine has
        /// no stats or the total is zero, which also guards the division.
        /// </summary>
        private static IEnumerable<DashboardPieChartCard.PieSector> GenerateEntryTypePieChartValues()
        {
            RemoteDesktopManager.Business.Statistics.ConnectionEngineStats stats = EngineCurrencyManager.CurrentUIEngine.Stats;
            // With no stats the pie gets no sectors, and GetPieGradient then falls back to its
            // single grey stop.
            if (stats == null)
                yield break;

            // Groups are added to the entry count to form the denominator, which matches groups
            // getting their own sector below.
            var total = stats.EntryCount + stats.GroupCount;
            // VPNs and synchronizers are taken out of the session count because each has its own
            // sector. Without this they would be counted twice. For example, 40 sessions including
            // 5 VPNs and 3 synchronizers leaves 32 in the session sector.
            var sessions = stats.SessionCount - stats.VPNCount - stats.SynchronizerCount;
            var dataEntries = stats.DataEntryCount;
            var documents = stats.DocumentCount;
            var credentials = stats.CredentialCount;
            var groups = stats.GroupCount;
            var scriptTools = stats.SessionScriptToolCount;
            var contacts = stats.ContactCount;
            var synchronizers = stats.SynchronizerCount;
            var vpns = stats.VPNCount;
            var subConnections = stats.SubConnectionCount;

            // This check comes after the stats read, so a zero total ends the sequence before any
            // division by zero.
            if (total == 0)
                yield break;
            if (sessions > 0)
            {
                // The float cast is needed to avoid integer division. For example, 30 sessions out
                // of 120 gives 25, whereas int division would give 0 for any count below the
                // total.
                yield return new DashboardPieChartCard.PieSector
                {
                    Text = $"{BusinessResources.ConnectionType_Session} ({sessions})",
                    Percent = (float)sessions / total * 100,
                    Color = ImagePaletteManager.GetPaletteColor(ImagePaletteType.Sessions)
                };
            }
            if (dataEntries > 0)
            {
                yield return new DashboardPieChartCard.PieSector
                {
                    Text = $"{BusinessResources.ConnectionType_DataEntry} ({dataEntries})",
                    Percent = (float)dataEntries / total * 100,
                    Color = ImagePaletteManager.GetPaletteColor(ImagePaletteType.DataEntry)
                };
            }
            if (documents > 0)
            {
                yield return new DashboardPieChartCard.PieSector
                {
                    Text = $"{BusinessResources.ConnectionType_Document} ({documents})",
                    Percent = (float)documents / total * 100,
                    Color = ImagePaletteManager.GetPaletteColor(ImagePaletteType.Document)
                };
            }
            if (groups > 0)
            {
                yield return new DashboardPieChartCard.PieSector
                {
                    Text = $"{BusinessResources.ConnectionType_Group} ({groups})",
                    Percent = (float)groups / total * 100,
                    Color = ImagePaletteManager.GetPaletteColor(ImagePaletteType.Group)
                };
            }
            if (credentials > 0)
            {
                yield return new DashboardPieChartCard.PieSector
                {
                    Text = $"{BusinessResources.ConnectionType_Credential} ({credentials})",
                    Percent = (float)credentials / total * 100,
                    Color = ImagePaletteManager.GetPaletteColor(ImagePaletteType.Credential)
                };
            }
            if (scriptTools > 0)
            {
                yield return new DashboardPieChartCard.PieSector
                {
                    Text = $"{BusinessResources.ConnectionType_SessionTool} ({scriptTools})",
                    Percent = (float)scriptTools / total * 100,
                    Color = ImagePaletteManager.GetPaletteColor(ImagePaletteType.SessionTool)
                };
            }
            if (contacts > 0)
            {
                yield return new DashboardPieChartCard.PieSector
                {
                    Text = $"{BusinessResources.ConnectionType_Contact} ({contacts})",
                    Percent = (float)contacts / total * 100,
                    Color = ImagePaletteManager.GetPaletteColor(ImagePaletteType.Contact)
                };
            }
            if (synchronizers > 0)
            {
                yield return new DashboardPieChartCard.PieSector
                {
                    Text = $"{BusinessResources.ConnectionType_Sync} ({synchronizers})",
                    Percent = (float)synchronizers / total * 100,
                    Color = ImagePaletteManager.GetPaletteColor(ImagePaletteType.Synchronizer)
                };
            }
            if (vpns > 0)
            {
                yield return new DashboardPieChartCard.PieSector
                {
                    Text = $"{BusinessResources.ConnectionType_VPN} ({vpns})",
                    Percent = (float)vpns / total * 100,
                    Color = ImagePaletteManager.GetPaletteColor(ImagePaletteType.Vpn)
                };
            }
            if (subConnections > 0)
            {
                yield return new DashboardPieChartCard.PieSector
                {
                    Text = $"{UIResources.gbSubConnection} ({subConnections})",
                    Percent = (float)subConnections / total * 100,
                    Color = ImagePaletteManager.GetPaletteColor(ImagePaletteType.DashboardDetails_SubConnection)
                };
            }
        }

        /// <summary>
        /// The root dashboard page of the current engine: its warnings, counts, entry cards and
        /// pie charts. With <paramref name="fullLoad"/> the server's PAM checkouts and pending
        /// access requests are read too. No data source of this client keeps tasks, so
        /// <paramref name="includeTasks"/> finds none to list.
        /// </summary>
        public static string GenerateHtml(bool fullLoad, bool includeTasks)
        {
            // Connections come from the current UI engine. The expired and expiring filters run
            // once here so both the info cards and the entry cards see the same arrays.
            var connections = EngineCurrencyManager.CurrentUIEngine.Connections;
            var expiredConnections = connections.Where(ConnectionStatusManager.IsExpired).ToArray();
            var expiringConnections = connections.Where(ConnectionStatusManager.IsExpiring).ToArray();
            PamCheckout[] pamCheckouts = null;
            AccessRequestEntity[] accessRequests = null;
            // Server data is fetched only on a full load and only from a server data source.
            // Otherwise both arrays stay null, which the info cards read as zero counts and the
            // entry cards skip.
            if (fullLoad && ConnectionManager.DataSource is RDMSConnectionDataSource server)
            {
                pamCheckouts = server.GetActivePendingPamCheckouts();
                // Only pending requests are kept. Requests in any other status are dropped before
                // both the card and the count.
                accessRequests = server.GetAccessRequests().Where(r => r.Status == AccessRequestStatus.Pending).ToArray();
            }

            // The template is compiled from the embedded resource on every call. The property
            // names of the anonymous model below are what the template binds to, so renaming them
            // changes the output.
            var template = Handlebars.Compile(Properties.Resources.RootDashboardOverview);
            // Each generator is forced with ToArray here, so all managers are read during this
            // call and the template receives plain arrays. Each pie card is projected to add its
            // CSS gradient string next to its sectors.
            return template(new
            {
                Warnings = GenerateDashboardWarnings(),
                InfoCards = GenerateInfoCards(expiringConnections, expiredConnections, pamCheckouts?.Length ?? 0, accessRequests?.Length ?? 0, 0, 0).ToArray(),
                EntryCards = GenerateEntriesCards(connections, expiringConnections, expiredConnections, pamCheckouts, accessRequests, null).ToArray(),
                PieCards = GeneratePieCards(connections).Select(card => new { card.Title, card.Hyperlink, card.PieSectors, Gradient = GetPieGradient(card.PieSectors) }).ToArray(),
            });
        }

        /// <summary>
        /// Lazily yields the count cards in display order. Vaults, entries and certificates depend
        /// on whether the private vault is current. PAM, access-request and task cards appear only
        /// for a positive count. The checked-out card appears only when checkout is supported. The
        /// expired and expiring cards are always present.
        /// </summary>
        private static IEnumerable<DashboardInfoCard> GenerateInfoCards(
            Connection[] expiringConnections,
            Connection[] expiredConnections,
            int pamCheckOutsCount,
            int accessRequestsCount,
            int upcomingTasksCount,
            int overdueTasksCount
        )
        {
            bool isPrivateVault = PrivateConnectionManager.IsCurrent;
            // At least 1 is reported, so the vaults card never shows zero even when the repository
            // list is empty.
            int vaultsCount = Math.Max(RepositoryManager.Repositories.Length, 1);
            int expiringConnectionsCount = expiringConnections.Length;
            int expiredConnectionsCount = expiredConnections.Length;
            // The default blue is converted once to a hex string and reused for every card that
            // has no status color.
            string defaultColor = ImagePaletteManager.ToHexColor((Color)System.Drawing.Color.FromArgb(31, 133, 235));
            // The vaults card needs both a non-private vault and repository support. The hyperlink
            // opens the vaults view through the protocol handler.
            if (!isPrivateVault && RepositoryManager.IsSupported)
            {
                yield return new DashboardInfoCard
                {
                    Title = Daldevel.RemoteDesktopManager.Properties.UIResources.lblVaults,
                    SVGData = ImageResources.GetSvgRaw(SvgNames.Vault, defaultColor),
                    Color = defaultColor,
                    Count = vaultsCount,
                    Hyperlink = ProtocolHandlerManager.GenerateUriAction(ProtocolHandlerAction.Vaults),
                };
            }
            
            // The entries count is read from the private vault's engine when it is current, and
            // from the current UI engine otherwise.
            yield return new DashboardInfoCard
            {
                Title = Daldevel.RemoteDesktopManager.Properties.UIResources.lblEntries,
                SVGData = ImageResources.GetSvgRaw(SvgNames.Root, defaultColor),
                Color = defaultColor,
                Count = isPrivateVault ? PrivateConnectionManager.Engine.Stats.EntryCount : EngineCurrencyManager.CurrentUIEngine.Stats.EntryCount,
            };
            
            if (!isPrivateVault)
            {
                yield return new DashboardInfoCard
                {
                    Title = Daldevel.RemoteDesktopManager.Properties.UIResources.gbCertificates,
                    SVGData = ImageResources.GetSvgRaw(SvgNames.Certificates, defaultColor),
                    Color = defaultColor,
                    Count = EngineCurrencyManager.CurrentUIEngine.Stats.CertificateCount,
                };
            }

            if (pamCheckOutsCount > 0)
            {
                yield return new DashboardInfoCard
                {
                    Title = Daldevel.RemoteDesktopManager.Properties.UIResources.gbPamCheckouts,
                    SVGData = ImageResources.GetSvgRaw(SvgNames.PrivilegedAccount, defaultColor),
                    Color = defaultColor,
                    Count = pamCheckOutsCount,
                };
            }

            if (accessRequestsCount > 0)
            {
                yield return new DashboardInfoCard
                {
                    Title = Daldevel.RemoteDesktopManager.Properties.UIResources.gbPendingAccessRequests,
                    SVGData = ImageResources.GetSvgRaw(SvgNames.TemporaryAccess, defaultColor),
                    Color = ImagePaletteManager.ToHexColor(ThemeManager.ColorGreen),
                    Count = accessRequestsCount,
                    Hyperlink = ProtocolHandlerManager.GenerateUriAction(ProtocolHandlerAction.AccessRequest),
                };
            }


            if (upcomingTasksCount > 0)
            {
                yield return new DashboardInfoCard
                {
                    Title = Daldevel.RemoteDesktopManager.Properties.UIResources.gbUpcomingTasks,
                    SVGData = ImageResources.GetSvgRaw(SvgNames.Todo, ImagePaletteManager.ToHexColor(ThemeManager.ColorOrange)),
                    Color = ImagePaletteManager.ToHexColor(ThemeManager.ColorOrange),
                    Count = upcomingTasksCount,
                    Hyperlink = ProtocolHandlerManager.GenerateUriAction(ProtocolHandlerAction.TodoUpcoming),
                };
            }
            
            
            if (overdueTasksCount > 0)
            {
                yield return new DashboardInfoCard
                {
                    Title = Daldevel.RemoteDesktopManager.Properties.UIResources.gbOverdueTasks,
                    SVGData = ImageResources.GetSvgRaw(SvgNames.Todo, ImagePaletteManager.ToHexColor(ThemeManager.ColorRed)),
                    Color = ImagePaletteManager.ToHexColor(ThemeManager.ColorRed),
                    Count = overdueTasksCount,
                    Hyperlink = ProtocolHandlerManager.GenerateUriAction(ProtocolHandlerAction.TodoOverdue),
                };
            }

            // This is the same condition as the checkouts entry card, so the count card and the
            // list card follow each other.
            if (IsCheckoutSupported)
            {
                int checkOutCount = ConnectionStateManager.CheckoutCount;
                // Green marks any active checkout. A zero count keeps the default blue, but the
                // card is still shown.
                string color = checkOutCount > 0 ? ImagePaletteManager.ToHexColor(ThemeManager.ColorGreen) : defaultColor;
                yield return new DashboardInfoCard
                {
                    Title = Daldevel.RemoteDesktopManager.Properties.UIResources.lblCheckedOut,
                    SVGData = ImageResources.GetSvgRaw(SvgNames.CheckOut, color),
                    Color = color,
                    Count = checkOutCount,
                };
            }

            // The expired and expiring cards always appear. They turn red and orange respectively
            // once their count is above zero, applying the same color to the icon and the card.
            yield return new DashboardInfoCard
            {
                Title = Daldevel.RemoteDesktopManager.Properties.UIResources.gbExpiredEntries,
                SVGData = ImageResources.GetSvgRaw(SvgNames.Expired, expiredConnectionsCount > 0 ? ImagePaletteManager.ToHexColor(ThemeManager.ColorRed) : defaultColor),
                Color = expiredConnectionsCount > 0 ? ImagePaletteManager.ToHexColor(ThemeManager.ColorRed) : defaultColor,
                Count = expiredConnectionsCount,
            };

            yield return new DashboardInfoCard
            {
                Title = Daldevel.RemoteDesktopManager.Properties.UIResources.gbExpiringEntries,
                SVGData = ImageResources.GetSvgRaw(SvgNames.Expiring, expiringConnectionsCount > 0 ? ImagePaletteManager.ToHexColor(ThemeManager.ColorOrange) : defaultColor),
                Color = expiringConnectionsCount > 0 ? ImagePaletteManager.ToHexColor(ThemeManager.ColorOrange) : defaultColor,
                Count = expiringConnectionsCount,
            };
        }

        /// <summary>
        /// Builds one card of PAM checkout actions. Only two cases become items: a request pending
        /// approval that the user may approve, which links to approval, and a checkout in use that
        /// the user may force-check-in, which links to a forced check-in. All other checkouts are
        /// skipped.
        /// </summary>
        private static DashboardEntryCard GeneratePamCheckOutCard(PamCheckout[] pamCheckouts)
        {
            var dashboard = new List<RemoteDesktopManager.Business.DashboardEntryItem>();
            foreach (var checkoutItem in pamCheckouts)
            {
                // Checkouts with no resolved permissions are skipped, since both branches below
                // read a permission flag from them.
                if (checkoutItem.ResolvedPermissions != null)
                {
                    // The status is tested before the permission. A pending request without
                    // approve rights falls through to the else branch, which then fails its InUse
                    // test and adds nothing.
                    if (checkoutItem.Status == CheckoutStatus.PendingApproval && checkoutItem.ResolvedPermissions.CanApproveCheckoutRequest)
                    {
                        dashboard.Add(new RemoteDesktopManager.Business.DashboardEntryItem()
                        {
                            Title = string.Format(UIResources.lblPrivilegedAccountX, checkoutItem.CredentialName),
                            SVGData = ImageResources.GetSvgRaw(SvgNames.CheckOut, ImagePaletteType.MultiState_Checkout),
                            Details = string.Format(UIResources.lblRequestedByX, checkoutItem.UserName),
                            Url = ProtocolHandlerManager.GeneratePamCheckoutUri(checkoutItem, ProtocolHandlerAction.PamApproveCheckoutRequest),
                        });
                    }
                    else if (checkoutItem.Status == CheckoutStatus.InUse && checkoutItem.ResolvedPermissions.CanForceCheckin)
                    {
                        dashboard.Add(new RemoteDesktopManager.Business.DashboardEntryItem()
                        {
                            Title = string.Format(UIResources.lblPrivilegedAccountX, checkoutItem.CredentialName),
                            SVGData = ImageResources.GetSvgRaw(SvgNames.CheckIn, ImagePaletteType.MultiState_CheckedOut),
                            Details = string.Format(UIResources.lblRequestedByX, checkoutItem.UserName),
                            Url = ProtocolHandlerManager.GeneratePamCheckoutUri(checkoutItem, ProtocolHandlerAction.PamForceCheckin),
                        });
                    }
                }
            }
            // The card is returned even if no checkout qualified, in which case Items is an empty
            // array.
            return new DashboardEntryCard
            {
                Title = UIResources.gbPamCheckouts,
                Items = dashboard.ToArray(),
            };
        }

        /// <summary>
        /// Groups the password ages of entries into five percentage buckets: 30 days or less, up to
        /// 90, up to 180, up to 365, and over a year. Only buckets with a positive percentage are
        /// yielded.
        /// </summary>
        private static IEnumerable<DashboardPieChartCard.PieSector> GeneratePasswordAgePieChartValues(Connection[] connections)
        {
            // Only entries whose first password history record has a non-blank date string count.
            // The age is the whole number of days from that record's modified time to now,
            // truncated toward zero. A date in the future gives a zero or negative age and lands
            // in the first bucket.
            int[] ages = connections.Where(c => c.MetaInformation?.PasswordHistory?.Length > 0)
                .Where(c => !string.IsNullOrWhiteSpace(c.MetaInformation?.PasswordHistory[0].ModifiedDateTimeString))
                .Select(c => (int)(DateTime.Now - c.MetaInformation.PasswordHistory[0].ModifiedDateTime).TotalDays)
                .ToArray();
            var total = ages.Length;
            if (total == 0)
                yield break;

            // Each percentage uses integer division, so it is truncated. For example, with 7 ages,
            // one in each of the four upper buckets, each gets 100 / 7 = 14.
            var lowerThan90Days = ages.Count(i => i > 30 && i <= 90) * 100 / total;
            var lowerThan180Days = ages.Count(i => i > 90 && i <= 180) * 100 / total;
            var lowerThanOneYear = ages.Count(i => i > 180 && i <= 365) * 100 / total;
            var moreThanOneYear = ages.Count(i => i > 365) * 100 / total;
            // The 30-day bucket takes what is left of 100, so it absorbs all truncation. In the
            // 7-age example it gets 100 - 56 = 44, not the exact 42.86, and the sectors always sum
            // to 100.
            var lowerThan30Days = 100 - lowerThan90Days - lowerThan180Days - lowerThanOneYear - moreThanOneYear;

            if (lowerThan30Days > 0)
            {
                yield return new DashboardPieChartCard.PieSector
                {
                    Text = $"{UIResources.lblLessThan30Days} ({lowerThan30Days}%)",
                    Percent = lowerThan30Days,
                    Color = ImagePaletteManager.GetPaletteColor(ImagePaletteType.DashboardDetails_PasswordAges_LessThan30),
                };
            }

            if (lowerThan90Days > 0)
            {
                // The resource string's first placeholder receives the month count (3 here, 6
                // below), and the appended " ({1}%)" receives the percentage.
                yield return new DashboardPieChartCard.PieSector
                {
                    Text = string.Format(UIResources.lblLessThanXMonths + " ({1}%)", 3, lowerThan90Days),
                    Percent = lowerThan90Days,
                    Color = ImagePaletteManager.GetPaletteColor(ImagePaletteType.DashboardDetails_PasswordAges_LessThan90),
                };
            }

            if (lowerThan180Days > 0)
            {
                yield return new DashboardPieChartCard.PieSector
                {
                    Text = string.Format(UIResources.lblLessThanXMonths + " ({1}%)", 6, lowerThan180Days),
                    Percent = lowerThan180Days,
                    Color = ImagePaletteManager.GetPaletteColor(ImagePaletteType.DashboardDetails_PasswordAges_LessThan180),
                };
            }
            
            if (lowerThanOneYear > 0)
            {
                yield return new DashboardPieChartCard.PieSector
                {
                    Text = $"{UIResources.lblLessThanOneYear} ({lowerThanOneYear}%)",
                    Percent = lowerThanOneYear,
                    Color = ImagePaletteManager.GetPaletteColor(ImagePaletteType.DashboardDetails_PasswordAges_LessThanYear),
                };
            }
            
            if (moreThanOneYear > 0)
            {
                yield return new DashboardPieChartCard.PieSector
                {
                    Text = $"{UIResources.lblOverAYear} ({moreThanOneYear}%)",
                    Percent = moreThanOneYear,
                    Color = ImagePaletteManager.GetPaletteColor(ImagePaletteType.DashboardDetails_PasswordAges_OverYear),
                };
            }
        }

        /// <summary>
        /// The types pie is always yielded, even with no sectors, in which case its gradient is the
        /// grey fallback. The password-age pie is added only when the entry security analyzer is
        /// supported.
        /// </summary>
        private static IEnumerable<DashboardPieChartCard> GeneratePieCards(Connection[] connections)
        {
            yield return new DashboardPieChartCard()
            {
                Title = UIResources.gbTypes,
                PieSectors = GenerateEntryTypePieChartValues().ToArray(),
            };
            
            // The hyperlink runs a fixed macro through the protocol handler, identified by the
            // GUID string passed as-is.
            if (ActionManager.SupportEntrySecurityAnalyzer)
            {
                yield return new DashboardPieChartCard()
                {
                    Title = UIResources.gbPasswordAges,
                    Hyperlink = ProtocolHandlerManager.GenerateUriAction(ProtocolHandlerAction.MacroKbmf, "E3CF99F5-1027-47A5-9760-3EDDF4D196A6"),
                    PieSectors = GeneratePasswordAgePieChartValues(connections).ToArray(),
                };
            }
        }

        /// <summary>
        /// Builds one card of tasks. Each item shows the task name, its due date in the current
        /// date format, and the full name of its entry, and links to the task by ID.
        /// </summary>
        private static DashboardEntryCard GenerateUpcomingTodoCard(TodoEntity[] upcomingTodos)
        {
            var dashboard = new List<RemoteDesktopManager.Business.DashboardEntryItem>();
            foreach (var todoEntity in upcomingTodos)
            {
                // Tasks whose entry is not found in the data source engine are dropped, since the
                // item needs the connection for its details and image.
                var connection =  EngineCurrencyManager.DataSourceEngine.FindConnection(todoEntity.ConnectionID);
                if (connection != null)
                {
                    // A task with no due date gets a null Value through the null-conditional
                    // operator.
                    dashboard.Add(
                        new RemoteDesktopManager.Business.DashboardEntryItem()
                        {
                            Title = todoEntity.Name,
                            Value = todoEntity.DueDate?.Date.ToString(LocalizationManager.CurrentDateFormat),
                            Details = connection.NameFull,
                            Url = ProtocolHandlerManager.GenerateUriAction(ProtocolHandlerAction.OpenTodoEntry, todoEntity.ID.ToString()),
                            ImageData = HtmlExportManager.GetImageFromConnection(connection),
                        }
                    );  
                }
            }
            
            return new DashboardEntryCard
            {
                Title = UIResources.gbUpcomingTasks,
                Items = dashboard.ToArray(),
            };
        }

        /// <summary>
        /// Lazily yields license warning types, possibly with repeats, which the caller removes
        /// with Distinct. The registration serial can yield Invalid and ExpiringSoon. Each server
        /// license can yield Expired and Expiring, but only for users with the manage-license
        /// right.
        /// </summary>
        private static IEnumerable<LicenseWarningType> GetLicenseWarnings()
        {
            // A null result from LicoriceLicense.Create skips the serial checks. An expired serial
            // is reported as Invalid, and both checks can fire for the same serial.
            var licorice = LicoriceLicense.Create(RegistrationManager.Serial);
            if (licorice != null)
            {
                if (licorice.IsExpired())
                {
                    yield return LicenseWarningType.Invalid;
                }
                if (licorice.IsExpiringSoon())
                {
                    yield return LicenseWarningType.ExpiringSoon;
                }
            }

            // Without the manage-license right, GetLicenses is never called and no Expired or
            // Expiring warnings appear.
            if (SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.License_ManageLicense))
            {
                var licenses = SecurityManager.DefaultManager.GetLicenses();
                foreach (var license in licenses)
                {
                    if (license.IsExpired)
                    {
                        yield return LicenseWarningType.Expired;
                    }
                    if (license.ExpiringSoon)
                    {
                        yield return LicenseWarningType.Expiring;
                    }
                }
            }
        }
        
        /// <summary>
        /// The sectors as the stops of a CSS conic gradient, each from where the one before ends.
        /// </summary>
        private static string GetPieGradient(DashboardPieChartCard.PieSector[] sectors)
        {
            // start carries the cumulative percentage, so each stop begins exactly where the
            // previous sector ended.
            float start = 0;
            var stops = new List<string>();
            foreach (var sector in sectors)
            {
                // Invariant formatting keeps the decimal point a dot in every culture, as CSS
                // requires, with at most two decimals. For example, sectors of 25 and 75 give "c1
                // 0% 25%" and "c1 25% 100%" with the second sector's color in the second stop.
                stops.Add(FormattableString.Invariant($"{sector.Color} {start:0.##}% {start + sector.Percent:0.##}%"));
                start += sector.Percent;
            }

            // With no sectors, a single grey stop from 0% to 100% is returned so the template
            // still draws a full circle.
            return stops.Count == 0 ? "#E0E0E0 0% 100%" : string.Join(", ", stops);
        }

        /// <summary>
        /// Returns the suffix for a capped list title: empty for a null or empty array or for a
        /// length of at most x. Otherwise it is a space followed by XofY formatted with x and the
        /// full length.
        /// </summary>
        private static string GetXOfY(Connection[] items, int x)
        {
            if (items.IsNullOrEmpty())
            {
                return string.Empty;
            }
            var itemsLength = items.Length; 
            // The leading space separates the suffix from the title it is appended to.
            return itemsLength > x ? " " + string.Format(MsgResources.XofY, x, itemsLength) : string.Empty;
        }
    }
}
