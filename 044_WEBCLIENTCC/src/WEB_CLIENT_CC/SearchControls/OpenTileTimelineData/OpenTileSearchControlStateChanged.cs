/*
 * Holds an OverScale value that starts at NaN, which fails every numeric comparison until a real
 * scale is assigned, plus a private size value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace WEB_CLIENT_CC.SearchControls.OpenTileTimelineData
{
    public class OpenTileSearchControlStateChanged
    {
        public double OverScale=Double.NaN;
        private double SizeChangedValue;
    }
}
