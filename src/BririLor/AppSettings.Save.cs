/*
 * Saves the application's settings to a configuration file through a DataStore, as a fixed-order
 * run of label and value records. SaveSettings builds the store for the given file name and calls
 * SetVec on it. It then creates the file and writes each setting as a label from global.Sz
 * followed by the value, using a writer that matches the value's type. Any exception raised after
 * the store is built is caught and turned into a false return plus a message in _errorMessage. The
 * store is closed once the writing stops, whether it finished or failed.
 */
using System;
using System.Windows.Forms;

namespace BririLor
{
    public partial class AppSettings
    {
        /// <summary>
        /// Writes every setting to fileName as a run of tagged records, each a label string from
        /// global.Sz followed by its value. Returns true on success; on failure it returns false
        /// and leaves the exception message in _errorMessage. Records are positional, so a reader must
        /// consume them in exactly this order and with the same value types.
        /// </summary>
        public bool SaveSettings(string fileName)
        {
            // The store is built outside the try block, so an exception from this constructor or
            // from SetVec reaches the caller directly: it is not stored in _errorMessage, and
            // Close is never called.
            var DS = new DataStore(fileName, DataStore.StorageType.Configuration);
            // SetVec is called before Create, so whatever it sets on the store with configKey and
            // configVector is already in place when the file is created.
            DS.SetVec(configKey, configVector, true);

            // bRet starts true and is cleared only in the catch block, so the method returns false
            // only when some step inside the try throws.
            bool bRet = true;
            // _errorMessage is cleared on every call, so a successful save never carries over the
            // message from an earlier failure.
            _errorMessage = string.Empty;

            try {
                // A failed Create is turned into an exception so that it takes the same error path
                // as a failed write and its message ends up in _errorMessage.
                if (DS.Create(true) == false) {
                    // The store's own ErrorMessage becomes the exception text, so the catch below
                    // copies it into _errorMessage unchanged.
                    throw new Exception(DS.ErrorMessage);
                }

                // Each line writes one record: WriteEString puts down the label taken from
                // global.Sz, then the value follows with a writer chosen by its type (bool,
                // decimal, Color, Font, int and so on). Reordering lines or changing a writer
                // breaks files that a matching reader expects.
                DS.WriteEString(global.Sz(944)); DS.WriteBool(autoBackup);
                // The four metal weights go out as decimals in the order Gold, Palladium,
                // Platinum, Silver, and a reader must take them back in that order.
                DS.WriteEString(global.Sz(969)); DS.WriteDecimal(MetalWeight.Gold);
                DS.WriteEString(global.Sz(984)); DS.WriteDecimal(MetalWeight.Palladium);
                DS.WriteEString(global.Sz(1009)); DS.WriteDecimal(MetalWeight.Platinum);
                DS.WriteEString(global.Sz(1032)); DS.WriteDecimal(MetalWeight.Silver);
                DS.WriteEString(global.Sz(1051)); DS.WriteBool(showBarState);
                DS.WriteEString(global.Sz(1072)); DS.WriteColor(barSpotUpColor);
                DS.WriteEString(global.Sz(1097)); DS.WriteColor(chartBackColor);
                DS.WriteEString(global.Sz(1122)); DS.WriteColor(chartBarDown);
                DS.WriteEString(global.Sz(1139)); DS.WriteColor(chartBarUp);
                DS.WriteEString(global.Sz(1168)); DS.WriteColor(chartCrossHair);
                DS.WriteEString(global.Sz(1197)); DS.WriteColor(chartCrossTime);
                DS.WriteEString(global.Sz(1218)); DS.WriteColor(chartHiLow);
                DS.WriteEString(global.Sz(1243)); DS.WriteColor(chartIndLines);
                DS.WriteEString(global.Sz(1264)); DS.WriteColor(chartLastPrice);
                DS.WriteEString(global.Sz(1289)); DS.WriteColor(chartOHLC);
                DS.WriteEString(global.Sz(1316)); DS.WriteColor(chartOpenTick);
                DS.WriteEString(global.Sz(1343)); DS.WriteColor(chartPriceGrid);
                DS.WriteEString(global.Sz(1370)); DS.WriteColor(chartTimeGrid);
                DS.WriteEString(global.Sz(1397)); DS.WriteColor(chartVol);
                DS.WriteEString(global.Sz(1424)); DS.WriteColor(chartVolDown);
                DS.WriteEString(global.Sz(1451)); DS.WriteColor(chartVolGrid);
                DS.WriteEString(global.Sz(1478)); DS.WriteColor(chartVolUp);
                DS.WriteEString(global.Sz(1505)); DS.WriteColor(closedTicksBackColor);
                DS.WriteEString(global.Sz(1528)); DS.WriteColor(closedTicksLineColor);
                DS.WriteEString(global.Sz(1557)); DS.WriteColor(closedTicksTextColor);
                DS.WriteEString(global.Sz(1586)); DS.WriteColor(closedTicksUpDownColor);
                DS.WriteEString(global.Sz(1609)); DS.WriteColor(currentBarColor);
                // String values here use WritePString, while labels use WriteEString. Each string
                // has to be read back with the call that matches the one used to write it.
                DS.WriteEString(global.Sz(1632)); DS.WritePString(customerDisplayComPort);
                DS.WriteEString(global.Sz(1661)); DS.WriteInteger(customerDisplayPollingInterval);
                DS.WriteEString(global.Sz(1682)); DS.WritePString(customerWelcomeMessage);
                DS.WriteEString(global.Sz(1697)); DS.WritePString(dailyCodeAgeString);
                DS.WriteEString(global.Sz(1714)); DS.WritePString(dailyCodeAgeValidity);
                // dailyCodeDate48 is written with WriteEString, unlike the neighbouring daily-code
                // values, which use WritePString, so its reader must use the E form.
                DS.WriteEString(global.Sz(1727)); DS.WriteEString(dailyCodeDate48);
                DS.WriteEString(global.Sz(1754)); DS.WritePString(dailyCodePurity37);
                DS.WriteEString(global.Sz(1773)); DS.WritePString(dailyCodeTotalWeight);
                DS.WriteEString(global.Sz(1796)); DS.WriteColor(defaultBackColor);
                DS.WriteEString(global.Sz(1813)); DS.WriteColor(defaultTextColor);
                DS.WriteEString(global.Sz(1830)); DS.WriteBool(doNotSaveSaleDetails);
                DS.WriteEString(global.Sz(1847)); DS.WritePString(fileSearchString);
                DS.WriteEString(global.Sz(1870)); DS.WritePString(firmAddress);
                DS.WriteEString(global.Sz(1881)); DS.WritePString(firmName);
                DS.WriteEString(global.Sz(1910)); DS.WritePString(firmPhone);
                DS.WriteEString(global.Sz(1931)); DS.WriteColor(goldLowColor);
                DS.WriteEString(global.Sz(1958)); DS.WriteColor(gridBackColor);
                DS.WriteEString(global.Sz(1971)); DS.WriteColor(gridForeColor);
                DS.WriteEString(global.Sz(1984)); DS.WriteColor(gridLineColor);
                DS.WriteEString(global.Sz(2003)); DS.WriteColor(headerBackColor);
                DS.WriteEString(global.Sz(2022)); DS.WriteBool(hideNumberInLocalEzCurrencyNames);
                DS.WriteEString(global.Sz(2035)); DS.WriteBool(HighLightRedundantTicks);
                DS.WriteEString(global.Sz(2054)); DS.WriteColor(highLightTicksBackColor);
                DS.WriteEString(global.Sz(2081)); DS.WriteDecimal(inputBoxAlertCooldownSeconds);
                DS.WriteEString(global.Sz(2106)); DS.WriteBool(isFirmACompany);
                DS.WriteEString(global.Sz(2131)); DS.WriteColor(lastBarColor);
                DS.WriteEString(global.Sz(2150)); DS.WriteBool(lastMonthOnlyClosedTicks);
                DS.WriteEString(global.Sz(2173)); DS.WriteBool(lastWeekOnlyClosedTicks);
                // localCurrency is stored as its ToString text rather than as a number, so loading
                // has to turn that text back into the field's type.
                DS.WriteEString(global.Sz(2192)); DS.WritePString(localCurrency.ToString());
                DS.WriteEString(global.Sz(2211)); DS.WriteBool(lookbackSalesIsTagID);
                DS.WriteEString(global.Sz(2226)); DS.WriteBool(msCombineLikeItems);
                DS.WriteEString(global.Sz(2247)); DS.WriteBool(msCombineLikeItemsAll);
                DS.WriteEString(global.Sz(2264)); DS.WriteBool(msExtendedMenu);
                DS.WriteEString(global.Sz(2279)); DS.WritePString(msExtendedMenuStyle.ToString());
                DS.WriteEString(global.Sz(2300)); DS.WritePString(msFirmMenuStyle.ToString());
                DS.WriteEString(global.Sz(2317)); DS.WriteInteger(msFirmMode);
                DS.WriteEString(global.Sz(2332)); DS.WriteColor(msFirmModeColor);
                DS.WriteEString(global.Sz(2345)); DS.WriteColor(msNormalModeColor);
                DS.WriteEString(global.Sz(2362)); DS.WriteInteger(msQuantityLimit);
                DS.WriteEString(global.Sz(2375)); DS.WriteBool(netDelta);
                // The three fonts are written with WriteFont, one record per font, in the order
                // order, payment, quantity.
                DS.WriteEString(global.Sz(2392)); DS.WriteFont(orderFont);
                DS.WriteEString(global.Sz(2405)); DS.WriteFont(paymentFont);
                DS.WriteEString(global.Sz(2418)); DS.WriteFont(quantityFont);
                DS.WriteEString(global.Sz(2431)); DS.WriteBool(safeMode);
                DS.WriteEString(global.Sz(2446)); DS.WriteBool(autosaveSales);
                DS.WriteEString(global.Sz(2461)); DS.WriteColor(salesTickBackColor);
                DS.WriteEString(global.Sz(2486)); DS.WriteColor(salesTickLineColor);
                DS.WriteEString(global.Sz(2511)); DS.WriteColor(salesTickTextColor);
                DS.WriteEString(global.Sz(2536)); DS.WriteColor(salesTickUpDownColor);
                DS.WriteEString(global.Sz(2559)); DS.WritePString(screenResolution.ToString());
                DS.WriteEString(global.Sz(2578)); DS.WriteInteger(screenResolutionFactor);
                DS.WriteEString(global.Sz(2591)); DS.WriteColor(selectionColor);
                // The cast narrows localCurrencyDigits to a single byte, so the reader must read a
                // byte here, not an integer.
                DS.WriteEString(global.Sz(2612)); DS.WriteByte((byte)localCurrencyDigits);
                DS.WriteEString(global.Sz(2625)); DS.WriteInteger(spotPriceCode);
                DS.WriteEString(global.Sz(2640)); DS.WriteInteger(spriceExpirationHour);
                // SysTrayMonths is written as a count followed by that many bytes, all under one
                // label. For example, entries 1, 6 and 12 produce the label, the integer 3, then
                // the bytes 1, 6 and 12. An empty list writes a count of 0 and no bytes.
                DS.WriteEString(global.Sz(2655)); DS.WriteInteger(SysTrayMonths.Count);
                for (int i = 0; i < SysTrayMonths.Count; i++) {
                    DS.WriteByte((byte)SysTrayMonths[i]);
                }
                DS.WriteEString(global.Sz(2682)); DS.WriteColor(systemButtonsBackColor);
                DS.WriteEString(global.Sz(2711)); DS.WriteColor(systemButtonsBorderColor);
                DS.WriteEString(global.Sz(2740)); DS.WriteColor(systemGroupsBorderColor);
                DS.WriteEString(global.Sz(2757)); DS.WriteColor(systemTextBoxBackColor);
                // takerInfoType is saved as its ToString text, like localCurrency and the menu
                // styles, so it also needs converting back from text on load.
                DS.WriteEString(global.Sz(2774)); DS.WritePString(takerInfoType.ToString());
                DS.WriteEString(global.Sz(2807)); DS.WriteColor(ticketColor);
                DS.WriteEString(global.Sz(2834)); DS.WriteInteger(ticketPrintCount);
                DS.WriteEString(global.Sz(2861)); DS.WriteBool(tvCalculatePricesAsDecimal3);
                DS.WriteEString(global.Sz(2884)); DS.WriteBool(tvExtendedMenu);
                DS.WriteEString(global.Sz(2905)); DS.WriteBool(ignoreBarNtkDate);
                DS.WriteEString(global.Sz(2922)); DS.WriteBool(updateBarMode);
                DS.WriteEString(global.Sz(2943)); DS.WriteBool(useBarSpotPrice);
                DS.WriteEString(global.Sz(2962)); DS.WriteByte((byte)valueAddedTaxDigits);
                DS.WriteEString(global.Sz(2991)); DS.WriteColor(volDownBackColor);
                DS.WriteEString(global.Sz(3018)); DS.WriteColor(volUpBackColor);
                DS.WriteEString(global.Sz(3045)); DS.WriteBool(wildChars);
                DS.WriteEString(global.Sz(3060)); DS.WriteInteger(wlDaysLimit);
                DS.WriteEString(global.Sz(3081)); DS.WriteBool(checkWLProducts);
                DS.WriteEString(global.Sz(3094)); DS.WriteBool(useSingleReprintCode);
                DS.WriteEString(global.Sz(3119)); DS.WriteBool(useLookBackForReprint);
                DS.WriteEString(global.Sz(3144)); DS.WriteBool(useShippingWithReprint);
                DS.WriteEString(global.Sz(3167)); DS.WriteBool(hideFileNotFound);
                DS.WriteEString(global.Sz(3182)); DS.WriteBool(showDhmAsDefault);
                DS.WriteEString(global.Sz(3201)); DS.WriteBool(showDmsAsDefault);
                DS.WriteEString(global.Sz(3218)); DS.WriteBool(showHmsAsDefault);
                DS.WriteEString(global.Sz(3233)); DS.WriteBool(showTwoWL);
                DS.WriteEString(global.Sz(3246)); DS.WriteBool(onSummaryScreenEditIsDefault);
                DS.WriteEString(global.Sz(3263)); DS.WriteEString(ftpAddress);
                DS.WriteEString(global.Sz(3290)); DS.WriteInteger(ftpConnectTimeoutMs);
                // ftpKeepAliveTimeoutMinutes is the only value written with WriteShort, so reading
                // it as an integer would shift every record after it.
                DS.WriteEString(global.Sz(3317)); DS.WriteShort(ftpKeepAliveTimeoutMinutes);
                DS.WriteEString(global.Sz(3342)); DS.WriteBool(ftpPassive);
                DS.WriteEString(global.Sz(3369)); DS.WriteBool(ftpSecureConnection);
                DS.WriteEString(global.Sz(3390)); DS.WriteBool(ftpUseDataTime);
                DS.WriteEString(global.Sz(3413)); DS.WriteBool(ftpUseFTP);
                DS.WriteEString(global.Sz(3428)); DS.WriteBool(ftpUseHTTP);
                DS.WriteEString(global.Sz(3443)); DS.WriteBool(ftpUseWebDAV);
                DS.WriteEString(global.Sz(3464)); DS.WriteBool(ftpUseBinary);
                DS.WriteEString(global.Sz(3491)); DS.WriteBool(ftpUsePassive);
                DS.WriteEString(global.Sz(3514)); DS.WriteBool(ftpVerifyDirectoryExists);
                DS.WriteEString(global.Sz(3541)); DS.WriteEString(ftpPassword);
                // ftpProxySettings is split into four separate records (Name, Width, Height and
                // Kind), and Kind is cast to int, so a loader has to rebuild the object from these
                // pieces.
                DS.WriteEString(global.Sz(3564)); DS.WriteEString(ftpProxySettings.Name);
                DS.WriteEString(global.Sz(3579)); DS.WriteInteger(ftpProxySettings.Width);
                DS.WriteEString(global.Sz(3596)); DS.WriteInteger(ftpProxySettings.Height);
                DS.WriteEString(global.Sz(3615)); DS.WriteInteger((int)ftpProxySettings.Kind);
                // The calibrated factors for the four metals and the two calibration constants
                // that follow are all written as doubles.
                DS.WriteEString(global.Sz(3630)); DS.WriteDouble(calibratedFactorGold);
                DS.WriteEString(global.Sz(3655)); DS.WriteDouble(calibratedFactorPalladium);
                DS.WriteEString(global.Sz(3680)); DS.WriteDouble(calibratedFactorPlatinum);
                DS.WriteEString(global.Sz(3705)); DS.WriteDouble(calibratedFactorSilver);
                DS.WriteEString(global.Sz(3726)); DS.WriteDouble(calibrationConstantGold);
                DS.WriteEString(global.Sz(3749)); DS.WriteDouble(calibrationConstantPalladium);
                // The preferred sources are written as their int values, so the stored number
                // identifies the choice. Changing the numbers behind these types would change the
                // meaning of existing files.
                DS.WriteEString(global.Sz(3768)); DS.WriteInteger((int)preferredSourceGold);
                DS.WriteEString(global.Sz(3785)); DS.WriteInteger((int)preferredSourcePalladium);
                DS.WriteEString(global.Sz(3802)); DS.WriteInteger((int)preferredSourcePlatinum);
                DS.WriteEString(global.Sz(3819)); DS.WriteBool(resolverEnabledGold);
                DS.WriteEString(global.Sz(3844)); DS.WriteBool(resolverEnabledPalladium);
                // resolverTypeGold comes between the Palladium and Platinum enable flags. Because
                // records are positional, a reader must expect an integer at this point, not a
                // bool.
                DS.WriteEString(global.Sz(3863)); DS.WriteInteger((int)resolverTypeGold);
                DS.WriteEString(global.Sz(3890)); DS.WriteBool(resolverEnabledPlatinum);
                DS.WriteEString(global.Sz(3913)); DS.WriteBool(resolverEnabledSilver);
                DS.WriteEString(global.Sz(3942)); DS.WriteBool(resolverLivePlatinum);
                DS.WriteEString(global.Sz(3963)); DS.WriteBool(resolverLiveSilver);
                DS.WriteEString(global.Sz(3984)); DS.WriteEString(serverAddressGold);
                DS.WriteEString(global.Sz(3999)); DS.WriteEString(serverAddressPalladium);
                DS.WriteEString(global.Sz(4022)); DS.WriteEString(serverAddressPlatinum);
                DS.WriteEString(global.Sz(4037)); DS.WriteEString(serverAddressSilver);
                DS.WriteEString(global.Sz(4056)); DS.WriteEString(serverSymbolGold);
                DS.WriteEString(global.Sz(4069)); DS.WriteEString(serverSymbolPalladium);
                DS.WriteEString(global.Sz(4084)); DS.WriteEString(serverSymbolPlatinum);
                // This label is followed by a fixed count of 4, then a symbol and title pair for
                // each index from 0 to 3. If WSSymbol or WSTitle holds fewer than four entries,
                // the indexer throws, the catch records the message, and the method returns false.
                DS.WriteEString(global.Sz(4101));
                DS.WriteInteger(4);
                for (int i = 0; i < 4; i++) {
                    DS.WriteEString(WSSymbol[i]);
                    DS.WriteEString(WSTitle[i]);
                }
                DS.WriteEString(global.Sz(4124));
                // WhsOffList uses the same count-then-bytes layout as SysTrayMonths, so each entry
                // must fit in a byte when it is cast.
                DS.WriteInteger(WhsOffList.Count);
                for (int i = 0; i < WhsOffList.Count; i++) {
                    DS.WriteByte((byte)WhsOffList[i]);
                }
                // A closing label with no value after it ends the run of records.
                DS.WriteEString(global.Sz(4143));
            }

            catch (Exception Ex) {
                // Only the exception's Message is kept. Its type and stack trace are dropped, so
                // callers see just the text through _errorMessage.
                _errorMessage = Ex.Message;
                bRet = false;
            }

            // Close is reached after a full write and after any caught failure, including a failed
            // Create, so the store is closed on both paths.
            DS.Close();

            // The caller should check this result and read _errorMessage when it is false.
            return bRet;
        }
    }
}
