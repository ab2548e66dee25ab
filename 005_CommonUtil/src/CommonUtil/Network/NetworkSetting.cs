/*
 * Reads and changes a network adapter's IPv4 settings by running external tools and parsing their
 * text output. GetNetworkInfoByNICDesc and GetInterfaceName each run the nicInfo.bat script under
 * NiwInfoManager.Path and cut its output at the "Windows IP Configuration" header. They then strip
 * the dotted label padding and scan line by line for the adapter whose text contains the given
 * description. SetNetworkInfo first maps that description to an adapter name through
 * GetInterfaceName and checks that each value is a single token. It then runs netsh to set a
 * static address, then the first DNS server, then optionally adds a second. Exceptions are caught
 * and reported as false or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using System.IO;
using CommonLib;
using CommonLib.Control;
using NiwLib.NiwInfo;
using System.Management;

namespace CommonUtil.Network
{
    public static class NetworkSetting
    {

        /// <summary>
        /// Fills the ref values from the lines after any line containing nic_desc, up to the next
        /// "Ethernet adapter" header; a "Wireless LAN adapter" header does not end that block.
        /// Values not found keep what the caller passed in, and true is returned even when nothing
        /// matches, so true only means the script ran and parsing did not throw.
        /// </summary>
        public static bool GetNetworkInfoByNICDesc(string nic_desc, ref string source_mac, ref string ip_address, ref string subnet_mask, ref string gateway, ref string dns1, ref string dns2)
        {
            try
            {
                string path = NiwInfoManager.Path;

                // Set after the first IPv4 Address line, so only that address and the Subnet Mask
                // line right after it are stored; later IPv4 lines are ignored.
                bool isFirst = false;

                ProcessStartInfo startInfo = new ProcessStartInfo();

                // The script path is joined without a separator, so NiwInfoManager.Path has to end
                // with a backslash.
                startInfo.FileName = path + @"Bin\Service\nicInfo.bat";
                // UseShellExecute must be false for .NET to allow redirecting standard output.
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardOutput = true;
                startInfo.CreateNoWindow = true;

                using (Process proc = Process.Start(startInfo))
                using (StreamReader output = proc.StandardOutput)
                {
                    // Returns once the script closes its output, so the whole report is parsed in
                    // one piece.
                    string strOutput = output.ReadToEnd();

                    // If the header is missing, IndexOf gives -1, Substring throws and the outer
                    // catch returns false; anything printed before the header is dropped.
                    int idx = strOutput.IndexOf("Windows IP Configuration");
                    strOutput = strOutput.Substring(idx);     // Not interesting.

                    // Format the output for parsing
                    strOutput = strOutput.Replace("\r\n", "\n");
                    strOutput = strOutput.Replace(". :", " ");
                    strOutput = strOutput.Replace(". ", "");

                    // After the CRLF conversion, lines split on '\n' carry no trailing '\r'.
                    string[] checkOutput = strOutput.Split('\n');
                    for (int i = 0; i < checkOutput.Length; i++)
                    {
                        // This is a substring test on any line, so a description that is part of
                        // another adapter's description also matches.
                        if (checkOutput[i].Contains(nic_desc))
                        {
                            // Start on the line after the match and read until the next Ethernet
                            // adapter header or the end of the output.
                            i++;
                            for (; i < checkOutput.Length; i++)
                            {
                                if (checkOutput[i].Contains("Ethernet adapter"))
                                    break;

                                if (checkOutput[i].Contains("Description"))
                                {
                                    // Not interesting.
                                }
                                else if (checkOutput[i].Contains("Physical Address"))
                                {
                                    source_mac = checkOutput[i].Replace("Physical Address", ""); // Format to XX - XX - XX - XX - XX - XX
                                    source_mac = source_mac.Replace(" ", "");
                                }
                                else if (checkOutput[i].Contains("IPv4 Address"))
                                {
                                    if (false == isFirst)
                                    {
                                        isFirst = true;
                                        ip_address = checkOutput[i].Replace("IPv4 Address", "");
                                        ip_address = ip_address.Replace("(Preferred)", "");
                                        ip_address = ip_address.Replace(" ", "");
                                    
                                        // Next check subnet
                                        i++;
                                        // Only the line directly after the IPv4 line is tested for
                                        // the mask; if it is anything else the mask stays as
                                        // passed in, and the loop increment still moves past that
                                        // line.
                                        if (checkOutput[i].Contains("Subnet Mask"))
                                        {
                                            subnet_mask = checkOutput[i].Replace("Subnet Mask", "");
                                            subnet_mask = subnet_mask.Replace(" ", "");
                                        }
                                    }
                                }
                                else if (checkOutput[i].Contains("Default Gateway"))
                                {
                                    gateway = checkOutput[i].Replace("Default Gateway", "");
                                    gateway = gateway.Replace(" ", "");
                                }
                                else if (checkOutput[i].Contains("DNS Servers"))
                                {
                                    // The first server is on the DNS Servers line itself; a second
                                    // server, if any, is printed alone on the next line.
                                    dns1 = checkOutput[i].Replace("DNS Servers", "");
                                    dns1 = dns1.Replace(" ", "");

                                    // check more DNS
                                    try
                                    {
                                        i++;
                                        dns2 = checkOutput[i].Replace(" ", "");
                                        Convert.ToInt64(dns2.Replace(".", ""));      // for checking
                                    }
                                    catch
                                    {
                                        dns2 = "";
                                    }
                                }                                
                            }
                        }
                    }
                }

                return true;
            }
            catch
            {
                // Any process or parsing error ends here; ref values already assigned keep their
                // new contents.
                return false;
            }
        }

        /// <summary>
        /// All five values must be non-empty; null is not tested by these checks. dns may list
        /// servers separated by commas, and at most the first two are applied.
        /// </summary>
        public static bool SetNetworkInfo(string source_des, string ip_address, string subnet_mask, string gateway, string dns)
        {
            try
            {
                if (source_des == string.Empty)
                    return false;

                if (ip_address == string.Empty)
                    return false;

                if (subnet_mask == string.Empty)
                    return false;

                if (gateway == string.Empty)
                    return false;

                if (dns == string.Empty)
                    return false;

                Debug.WriteLine("SetNetworkInfo Start");

                // Runs nicInfo.bat again to map the description to the adapter name netsh expects.
                string source_name = GetInterfaceName(source_des);

                if (source_name.IndexOf('"') >= 0 || !IsSafeArgument(ip_address) || !IsSafeArgument(subnet_mask) || !IsSafeArgument(gateway) || !IsSafeArgument(dns == null ? null : dns.Replace(" ", "")))
                    return false;

                ProcessStartInfo info = new ProcessStartInfo();

                info.FileName = Environment.SystemDirectory + @"\netsh.exe";
                info.Arguments = string.Format("interface ip set address \"{0}\" static {1} {2} {3}", source_name, ip_address, subnet_mask, gateway);
                info.UseShellExecute = false;
                info.RedirectStandardOutput = true;
                info.CreateNoWindow = true;

                using (Process p = Process.Start(info))
                using (StreamReader res = p.StandardOutput)
                {
                    // Reading to the end waits for netsh to close its output, so the address is
                    // set before the DNS steps start; the text is discarded and netsh's result is
                    // not checked.
                    res.ReadToEnd();
                }

                string[] split = dns.Replace(" ", "").Split(',');

                // set dns replaces the server list with the first entry; add dns then appends the
                // second, so the order of these two calls matters. The set process is waited on
                // before add runs; the add process is not waited on.
                info.Arguments = string.Format("interface ip set dns \"{0}\" static {1}", source_name, split[0]);
                using (Process p = Process.Start(info))
                using (StreamReader res = p.StandardOutput)
                {
                    res.ReadToEnd();
                }

                if (split.Length >= 2)
                {
                    info.Arguments = string.Format("interface ip add dns \"{0}\" {1}", source_name, split[1]);
                    Process.Start(info);
                }

                // true means the commands were started without an exception, not that netsh
                // accepted them.
                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// A value passes only if it cannot split into extra command-line arguments or close a
        /// quoted one; null passes.
        /// </summary>
        private static bool IsSafeArgument(string value)
        {
            return value == null || value.IndexOfAny(new char[] { '"', ' ', '\t', '\r', '\n' }) < 0;
        }

        /// <summary>
        /// Returns the name from the most recent "Ethernet adapter" or "Wireless LAN adapter" header above the Description
        /// line that contains nic_desc, or "" if none matches or parsing throws.
        /// </summary>
        public static string GetInterfaceName(string nic_desc)
        {
            try
            {
                string path = NiwInfoManager.Path;
                // Holds the latest adapter header seen, e.g. "Ethernet adapter Local Area
                // Connection:".
                string interfaceName = "";

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = path + @"Bin\Service\nicInfo.bat";
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardOutput = true;
                startInfo.CreateNoWindow = true;

                using (Process proc = Process.Start(startInfo))
                using (StreamReader outputD = proc.StandardOutput)
                { 
                    string strOutput = outputD.ReadToEnd();

                    int idx = strOutput.IndexOf("Windows IP Configuration");
                    strOutput = strOutput.Substring(idx);     // Not interesting.

                    // Format the output for parsing
                    strOutput = strOutput.Replace("\r\n", "\n");
                    strOutput = strOutput.Replace(". :", " ");
                    strOutput = strOutput.Replace(". ", "");

                    string[] checkOutput = strOutput.Split('\n');
                    for (int i = 0; i < checkOutput.Length; i++)
                    {
                        // Description lines before the first header are skipped; after the first
                        // header the inner loop reads the rest of the output and updates the
                        // header at each new one.
                        if (checkOutput[i].Contains("Ethernet adapter") || checkOutput[i].Contains("Wireless LAN adapter"))
                        {
                            interfaceName = checkOutput[i];

                            i++;
                            for (; i < checkOutput.Length; i++)
                            {
                                if (checkOutput[i].Contains("Ethernet adapter") || checkOutput[i].Contains("Wireless LAN adapter"))
                                {
                                    interfaceName = checkOutput[i];
                                }
                                else if (checkOutput[i].Contains("Description"))
                                {
                                    // The first adapter whose description contains nic_desc wins.
                                    if (checkOutput[i].Contains(nic_desc))
                                    {
                                        // Drops the trailing colon and the prefix, so "Ethernet
                                        // adapter Local Area Connection:" gives "Local Area
                                        // Connection".
                                        return interfaceName.Remove(interfaceName.Length - 1).Replace("Ethernet adapter ", "").Replace("Wireless LAN adapter ", "");
                                    }                                    
                                }
                            }
                           
                        }
                    }
                }

                return "";
            }
            catch
            {
                return "";
            }
        }
        
    }

    
}
