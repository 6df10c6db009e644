/*
 * Fills the document's Index with vertices placed along the Contours path. It adds points at every
 * Padding step of station, the Start and End markers from Arcs (plus the other markers when
 * ShowGrid is set), and then the Anchors inserted by station, before removing duplicates. Each
 * vertex stores its distance along the path (Offset), that distance plus Margin (Priority), and
 * the position, heading and segment index returned by AlignmentLocator. The settings are kept in a
 * field because FormatStation reads them when naming the regular points.
 */
using System;
using System.Collections.Generic;
using CyraVio;

/// <summary>根据平、纵断面内容生成中心线</summary>
internal class StationBuilder
{
    /// <summary>设置项</summary>
    private DrawSettings settings;

    /// <summary>处理平、纵断面内容</summary>
    public static void GenerateStations(Document entry)
    {
        new StationBuilder().BuildStations(entry);
    }

    /// <summary>处理平、纵断面内容</summary>
    private void BuildStations(Document entry)
    {
        VertexCollection basePointList = entry.Index;
        basePointList.Clear();

        List<PathSegment> inputPoints = entry.Contours;
        DrawSettings 桩号设置 = entry.Settings;
        settings = 桩号设置;

        // Margin is the station at offset 0. Since stationEnd is 0, the branch only tests the sign
        // of Margin.
        double stationStart = 桩号设置.Margin;
        double stationEnd = 0;
        double stationOffset;
        if (stationStart >= stationEnd)
        {
            // The first regular point is the next multiple of Padding above Margin. For example,
            // Margin 1234.5 with Padding 20 gives 20 - 14.5 = 5.5, which is station 1240; when
            // Margin is already a multiple, the first point falls one Padding later.
            stationOffset = 桩号设置.Padding - 桩号设置.Margin % 桩号设置.Padding;
        }
        else
        {
            // For a negative Margin, % returns a negative remainder. For example, Margin -15 with
            // Padding 20 gives 20 + 15 - 20 = 15, which is station 0.
            stationOffset = 桩号设置.Padding - 桩号设置.Margin % 桩号设置.Padding - 桩号设置.Padding;
        }

        while (AlignmentLocator.TryGetPointAtStation(stationOffset, inputPoints, 桩号设置.Mode,
            out Point2D p, out MAngle hdg, out int iUpdate))
        {
            Vertex bp = new Vertex()
            {
                Name = FormatStation(stationOffset + 桩号设置.Margin),
                Priority = stationOffset + 桩号设置.Margin,
                Offset = stationOffset,
                Location = p,
                Heading = hdg,
                Kind = AreaKind.Generate,
                GroupIndex = iUpdate
            };
            entry.Index.Add(bp);
            stationOffset += 桩号设置.Padding;
        }

        // 加折线点
        foreach (ChannelInfo ap in entry.Arcs)
        {
            AreaKind type;
            if (ap.Unit == MarkerKind.Start)
            {
                type = AreaKind.Start;
            }
            else if (ap.Unit == MarkerKind.End)
            {
                type = AreaKind.End;
            }
            else if (桩号设置.ShowGrid)
            {
                type = AreaKind.Plug;
            }
            else
            {
                continue;
            }
            // A failed lookup leaves the whole loop, so later markers are not added either.
            if (!AlignmentLocator.TryGetPointAtStation(ap.Value, inputPoints, 桩号设置.Mode,
                out Point2D p, out MAngle hdg, out int iUpdate))
            {
                break;
            }
            Vertex bp = new Vertex()
            {
                Name = ap.Name,
                Priority = ap.Value + 桩号设置.Margin,
                Offset = ap.Value,
                Location = p,
                Heading = hdg,
                Kind = type,
                GroupIndex = iUpdate
            };
            entry.Index.Add(bp);
        }

        // Sorting by Priority puts regular points and markers in station order, and the anchor
        // insertion below relies on that order.
        basePointList.SortByPriority();

        // 加加桩点
        foreach (LabeledValue ap in entry.Anchors)
        {
            // Because the loop starts at 1, an anchor is never placed before the first vertex, and
            // an anchor past the last vertex's station is not added.
            for (int i = 1; i < entry.Index.Count; i++)
            {
                if (entry.Index[i].Priority > ap.Amount) // 发现插入点
                {
                    // Amount is a station, so Margin is subtracted to get the path offset.
                    double offset = ap.Amount - 桩号设置.Margin;
                    if (!AlignmentLocator.TryGetPointAtStation(offset, inputPoints, 桩号设置.Mode,
                        out Point2D p, out MAngle hdg, out int iUpdate))
                    {
                        break;
                    }

                    Vertex bp = new Vertex()
                    {
                        Name = ap.Label,
                        Priority = ap.Amount,
                        Offset = offset,
                        Location = p,
                        Heading = hdg,
                        Kind = AreaKind.Crext,
                        GroupIndex = iUpdate
                    };
                    entry.Index.Insert(i, bp); // 执行插入
                    break;
                }
            }
        }

        // 去除重复点
        for (int i = basePointList.Count - 1; i >= 1; i--)
        {
            // The loop runs backwards, so RemoveAt leaves the indices still to visit unchanged.
            // Generated and anchor points at i are kept; for any other kind, the vertex just
            // before it is removed when its Priority lies within 1e-6.
            if (entry.Index[i].Kind == AreaKind.Generate || entry.Index[i].Kind == AreaKind.Crext)
            {
                continue;
            }

            if (GeometryMath.AlmostEqualWithin(entry.Index[i - 1].Priority, entry.Index[i].Priority, 1e-6))
            {
                entry.Index.RemoveAt(i - 1);
            }
        }
    }

    /// <summary>桩号转字符串</summary>
    public string FormatStation(double m)
    {
        if (settings.Scheme != ColorScheme.Normal)
        {
            if (settings.Visible)
            {
                // Splits the station into a whole count of MaxSize plus a remainder. For example,
                // Margin 0, MaxSize 100, Step 1 and m 250 give step 2 and frac 50; a remainder
                // under 1e-3 prints the count alone.
                int step = (int)((m - settings.Margin) / settings.MaxSize) + settings.Step - 1;
                double frac = (m - settings.Margin) % settings.MaxSize;
                if (Math.Abs(frac) < 1e-3)
                {
                    return settings.Title + InvariantStringExtensions.IntToString(step);
                }

                return settings.Title +
                    String.Format(StringTable.GetString(21997) + InvariantStringExtensions.IntToString(settings.Decimals) + StringTable.GetString(22907),
                        step, frac);
            }
            else
            {
                // fStart is Margin truncated to a multiple of Padding. The 1e-9 keeps a station
                // lying a hair below a multiple from dropping to the lower count.
                double fStart = ((int)(settings.Margin / settings.Padding)) * settings.Padding;
                int sub = (int)((m + 1e-9 - fStart) / settings.Padding) + settings.Step - 1;
                double frac = m % settings.Padding;
                if (Math.Abs(frac) < 1e-3)
                {
                    return settings.Title + InvariantStringExtensions.IntToString(sub);
                }

                return settings.Title +
                    String.Format(StringTable.GetString(21989) + InvariantStringExtensions.IntToString(settings.Decimals) + StringTable.GetString(22907),
                        sub, frac);
            }
        }

        return settings.Title + String.Format(StringTable.GetString(22896) + InvariantStringExtensions.IntToString(settings.Decimals) + StringTable.GetString(22907), m);
    }
}
