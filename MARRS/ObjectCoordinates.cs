/*
 * Keeps the positions of several sound sources and one listener on a square room plan, in canvas
 * pixels and in meters, and keeps each source's radius and azimuth around the listener in step
 * with its cartesian position. The last slot of every list is the listener and all lower slots are
 * sources. Each setter writes one representation, converts the other with the room-size-to-canvas
 * ratio, and then recomputes the dependent values. Moving the listener refreshes every source.
 * Normally the sources stay put and their polar values are recomputed; just after UpdateRoomSize
 * they are instead rebuilt from their stored meter radius and azimuth. SetObjectSizes should come
 * first, because corner positions and the polar radius limit read the stored sizes.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace MARRS
{
    /// <summary>
    /// Every list has one entry per object and nothing adds or removes entries, so all ten lists
    /// keep the constructor's length and share the same index. Index Count-1 is always the
    /// listener.
    /// </summary>
    public class ObjectCoordinates
    {
        /// <summary>
        /// Picks the single axis that UpdateMeters or UpdatePixels converts in one call.
        /// </summary>
        private enum Coordinate
        {
            X,
            Y,
            Z
        }
        // cartesian
        private List<double> _xPix, _yPix, _zPix, _xM, _yM, _zM;
        // polar
        private List<double> _azi, _ele, _rM, _rPix;
        // object sizes
        private double _srcSizePix, _srcSizeM, _micSizePix, _micSizeM, _srcSizePixHalf, _srcSizeMHalf, _micSizePixHalf, _micSizeMHalf;
        // is program updated room size
        private bool _isSizeUpdated;

        /// <summary>
        /// objectNum counts the sources plus the listener. At least one slot is needed, because the
        /// listener methods index Count-1 and call Last(), which throws InvalidOperationException
        /// on an empty list. A negative count makes Enumerable.Repeat throw. The sizes stay at
        /// their default of 0 until SetObjectSizes runs, so until then corner and center positions
        /// coincide.
        /// </summary>
        public ObjectCoordinates(int objectNum)
        {
            _xPix = Enumerable.Repeat(0.0, objectNum).ToList();
            _yPix = Enumerable.Repeat(0.0, objectNum).ToList();
            _zPix = Enumerable.Repeat(0.0, objectNum).ToList();
            _xM = Enumerable.Repeat(0.0, objectNum).ToList();
            _yM = Enumerable.Repeat(0.0, objectNum).ToList();
            _zM = Enumerable.Repeat(0.0, objectNum).ToList();
            _azi = Enumerable.Repeat(0.0, objectNum).ToList();
            _ele = Enumerable.Repeat(0.0, objectNum).ToList();
            _rM = Enumerable.Repeat(0.0, objectNum).ToList();
            _rPix = Enumerable.Repeat(0.0, objectNum).ToList();
            // Starting false means the first listener move recomputes source polar values from
            // their cartesian positions instead of rebuilding the positions.
            _isSizeUpdated = false;
        }

        /// <summary>
        /// Halves are computed once because every corner setter and getter turns a top-left corner
        /// into a center, or back, by adding or subtracting half the object size. For example,
        /// srcSizePix 20 gives a half of 10, so a corner x of 100 is stored as a center x of 110.
        /// </summary>
        public void SetObjectSizes(double srcSizePix, double srcSizeM, double micSizePix, double micSizeM)
        {
            _srcSizePix = srcSizePix;
            _srcSizeM = srcSizeM;
            _micSizePix = micSizePix;
            _micSizeM = micSizeM;
            _srcSizePixHalf = srcSizePix * 0.5;
            _srcSizeMHalf = srcSizeM * 0.5;
            _micSizePixHalf = micSizePix * 0.5;
            _micSizeMHalf = micSizeM * 0.5;
        }        

        /// <summary>
        /// The flag must be set before the listener is re-centered. SetLastXYPixelCenter ends in
        /// LastIsMoved, which sees the flag, rebuilds every source from its meter radius and
        /// azimuth at the new scale, and then clears the flag. Sources therefore keep their metric
        /// distance and direction from the listener, not their pixel spot.
        /// </summary>
        public void UpdateRoomSize(double newRoomSize, double oldRoomSize, double maxLengthPix)
        {
            _isSizeUpdated = true;
            // Half the canvas in pixels, e.g. 250 for a 500 px canvas.
            double halfCanvasPix = maxLengthPix / 2;
            // Example: a 500 px canvas and a 10 m room put the listener at (250, 250) px, which is
            // (5, 5) m. The listener's z is left as it was.
            SetLastXYPixelCenter(halfCanvasPix, halfCanvasPix, newRoomSize, maxLengthPix);
        }

        #region \\ SET SOURCE COORDINATES //        

        /// <summary>
        /// Takes the top-left corner in pixels and stores the center, using the mic half size for
        /// the listener slot and the source half size otherwise. It then derives the X and Y meters
        /// and recomputes this object's radius and azimuth from those meters.
        /// </summary>
        public void SetXYPixelCorner(int index, double newXPixel, double newYPixel, double roomSizeM, double maxLengthPix)
        {
            if (index == _xPix.Count - 1)
            {
                _xPix[index] = newXPixel + _micSizePixHalf;
                _yPix[index] = newYPixel + _micSizePixHalf;
                UpdateMeters(index, Coordinate.X, roomSizeM, maxLengthPix);
                UpdateMeters(index, Coordinate.Y, roomSizeM, maxLengthPix);
                FromCartesian(index, roomSizeM, maxLengthPix);
                // Moving the listener changes every source's offset from it, so all sources are
                // refreshed. This runs after the listener's meters are updated because LastIsMoved
                // reads them through Last().
                LastIsMoved(roomSizeM, maxLengthPix);
                return;
            }
            // Example: a corner at (100, 40) with srcSizePix 20 becomes the center (110, 50).
            _xPix[index] = newXPixel + _srcSizePixHalf;
            _yPix[index] = newYPixel + _srcSizePixHalf;
            UpdateMeters(index, Coordinate.X, roomSizeM, maxLengthPix);
            UpdateMeters(index, Coordinate.Y, roomSizeM, maxLengthPix);
            // FromCartesian reads only the meter lists, so it has to follow UpdateMeters or it
            // would use stale meters.
            FromCartesian(index, roomSizeM, maxLengthPix);
        }

        /// <summary>
        /// Same as the XY version, but only X changes; the other axes keep their values.
        /// </summary>
        public void SetXPixelCorner(int index, double newXPixel, double roomSizeM, double maxLengthPix)
        {
            if (index == _xPix.Count - 1)
            {
                _xPix[index] = newXPixel + _micSizePixHalf;
                UpdateMeters(index, Coordinate.X, roomSizeM, maxLengthPix);
                FromCartesian(index, roomSizeM, maxLengthPix);
                LastIsMoved(roomSizeM, maxLengthPix);
                return;
            }
            _xPix[index] = newXPixel + _srcSizePixHalf;
            UpdateMeters(index, Coordinate.X, roomSizeM, maxLengthPix);
            FromCartesian(index, roomSizeM, maxLengthPix);
        }
        /// <summary>
        /// Uses _xPix.Count for the listener test on the Y axis; this works because all lists have
        /// equal length.
        /// </summary>
        public void SetYPixelCorner(int index, double newYPixel, double roomSizeM, double maxLengthPix)
        {
            if (index == _xPix.Count - 1)
            {
                _yPix[index] = newYPixel + _micSizePixHalf;
                UpdateMeters(index, Coordinate.Y, roomSizeM, maxLengthPix);
                FromCartesian(index, roomSizeM, maxLengthPix);
                LastIsMoved(roomSizeM, maxLengthPix);
                return;
            }
            _yPix[index] = newYPixel + _srcSizePixHalf;
            UpdateMeters(index, Coordinate.Y, roomSizeM, maxLengthPix);
            FromCartesian(index, roomSizeM, maxLengthPix);
        }

        /// <summary>
        /// Z pixels run opposite to Z meters, and UpdateMeters flips them. FromCartesian uses only
        /// x and y, so height never changes radius or azimuth, yet a listener Z move still
        /// refreshes every source.
        /// </summary>
        public void SetZPixelCorner(int index, double newZPixel, double roomSizeM, double maxLengthPix)
        {
            if (index == _xPix.Count - 1)
            {
                _zPix[index] = newZPixel + _micSizePixHalf;
                UpdateMeters(index, Coordinate.Z, roomSizeM, maxLengthPix);
                FromCartesian(index, roomSizeM, maxLengthPix);
                LastIsMoved(roomSizeM, maxLengthPix);
                return;
            }
            _zPix[index] = newZPixel + _srcSizePixHalf;
            UpdateMeters(index, Coordinate.Z, roomSizeM, maxLengthPix);
            FromCartesian(index, roomSizeM, maxLengthPix);
        }


        /// <summary>
        /// Meter-side mirror of the pixel corner setter: it stores the center in meters and then
        /// derives pixels. Example: a corner x of 2 m with srcSizeM 0.4 m is stored as 2.2 m.
        /// </summary>
        public void SetXYMeterCorner(int index, double newXM, double newYM, double roomSizeM, double maxLengthPix)
        {
            if (index == _xPix.Count - 1)
            {
                _xM[index] = newXM + _micSizeMHalf;
                _yM[index] = newYM + _micSizeMHalf;
                UpdatePixels(index, Coordinate.X, roomSizeM, maxLengthPix);
                UpdatePixels(index, Coordinate.Y, roomSizeM, maxLengthPix);
                FromCartesian(index, roomSizeM, maxLengthPix);
                LastIsMoved(roomSizeM, maxLengthPix);
                return;
            }
            _xM[index] = newXM + _srcSizeMHalf;
            _yM[index] = newYM + _srcSizeMHalf;
            UpdatePixels(index, Coordinate.X, roomSizeM, maxLengthPix);
            UpdatePixels(index, Coordinate.Y, roomSizeM, maxLengthPix);
            FromCartesian(index, roomSizeM, maxLengthPix);
        }

        /// <summary>
        /// Same as the XY meter corner setter, but only X changes.
        /// </summary>
        public void SetXMeterCorner(int index, double newXM, double roomSizeM, double maxLengthPix)
        {
            if (index == _xPix.Count - 1)
            {
                _xM[index] = newXM + _micSizeMHalf;
                UpdatePixels(index, Coordinate.X, roomSizeM, maxLengthPix);
                FromCartesian(index, roomSizeM, maxLengthPix);
                LastIsMoved(roomSizeM, maxLengthPix);
                return;
            }
            _xM[index] = newXM + _srcSizeMHalf;
            UpdatePixels(index, Coordinate.X, roomSizeM, maxLengthPix);
            FromCartesian(index, roomSizeM, maxLengthPix);
        }
        public void SetYMeterCorner(int index, double newYM, double roomSizeM, double maxLengthPix)
        {
            if (index == _xPix.Count - 1)
            {
                _yM[index] = newYM + _micSizeMHalf;
                UpdatePixels(index, Coordinate.Y, roomSizeM, maxLengthPix);
                FromCartesian(index, roomSizeM, maxLengthPix);
                LastIsMoved(roomSizeM, maxLengthPix);
                return;
            }
            _yM[index] = newYM + _srcSizeMHalf;
            UpdatePixels(index, Coordinate.Y, roomSizeM, maxLengthPix);
            FromCartesian(index, roomSizeM, maxLengthPix);
        }
        /// <summary>
        /// The Z meter center is turned into pixels by UpdatePixels, which measures from the
        /// opposite side of the room.
        /// </summary>
        public void SetZMeterCorner(int index, double newZM, double roomSizeM, double maxLengthPix)
        {
            if (index == _xPix.Count - 1)
            {
                _zM[index] = newZM + _micSizeMHalf;
                UpdatePixels(index, Coordinate.Z, roomSizeM, maxLengthPix);
                FromCartesian(index, roomSizeM, maxLengthPix);
                LastIsMoved(roomSizeM, maxLengthPix);
                return;
            }
            _zM[index] = newZM + _srcSizeMHalf;
            UpdatePixels(index, Coordinate.Z, roomSizeM, maxLengthPix);
            FromCartesian(index, roomSizeM, maxLengthPix);
        }

        // sets THE CENTER of the source according to new pixels
        public void SetXYPixelCenter(int index, double newXPixel, double newYPixel, double roomSizeM, double maxLengthPix)
        {
            // The values passed are taken as the center, with no size offset. Both branches store
            // the same thing; only the listener branch also refreshes the sources.
            if (index == _xPix.Count - 1)
            {
                _xPix[index] = newXPixel;
                _yPix[index] = newYPixel;
                UpdateMeters(index, Coordinate.X, roomSizeM, maxLengthPix);
                UpdateMeters(index, Coordinate.Y, roomSizeM, maxLengthPix);
                FromCartesian(index, roomSizeM, maxLengthPix);
                LastIsMoved(roomSizeM, maxLengthPix);
                return;
            }
            _xPix[index] = newXPixel;
            _yPix[index] = newYPixel;
            UpdateMeters(index, Coordinate.X, roomSizeM, maxLengthPix);
            UpdateMeters(index, Coordinate.Y, roomSizeM, maxLengthPix);
            FromCartesian(index, roomSizeM, maxLengthPix);
        }

        public void SetXPixelCenter(int index, double newXPixel, double roomSizeM, double maxLengthPix)
        {
            if (index == _xPix.Count - 1)
            {
                _xPix[index] = newXPixel;
                UpdateMeters(index, Coordinate.X, roomSizeM, maxLengthPix);
                FromCartesian(index, roomSizeM, maxLengthPix);
                LastIsMoved(roomSizeM, maxLengthPix);
                return;
            }
            _xPix[index] = newXPixel;
            UpdateMeters(index, Coordinate.X, roomSizeM, maxLengthPix);
            FromCartesian(index, roomSizeM, maxLengthPix);
        }
        public void SetYPixelCenter(int index, double newYPixel, double roomSizeM, double maxLengthPix)
        {
            if (index == _xPix.Count - 1)
            {
                _yPix[index] = newYPixel;
                UpdateMeters(index, Coordinate.Y, roomSizeM, maxLengthPix);
                FromCartesian(index, roomSizeM, maxLengthPix);
                LastIsMoved(roomSizeM, maxLengthPix);
                return;
            }
            _yPix[index] = newYPixel;
            UpdateMeters(index, Coordinate.Y, roomSizeM, maxLengthPix);
            FromCartesian(index, roomSizeM, maxLengthPix);
        }

        /// <summary>
        /// Pixel Z is converted by UpdateMeters with the room-height flip, so a larger zPix gives a
        /// smaller zM.
        /// </summary>
        public void SetZPixelCenter(int index, double newZPixel, double roomSizeM, double maxLengthPix)
        {
            if (index == _xPix.Count - 1)
            {
                _zPix[index] = newZPixel;
                UpdateMeters(index, Coordinate.Z, roomSizeM, maxLengthPix);
                FromCartesian(index, roomSizeM, maxLengthPix);
                LastIsMoved(roomSizeM, maxLengthPix);
                return;
            }
            _zPix[index] = newZPixel;
            UpdateMeters(index, Coordinate.Z, roomSizeM, maxLengthPix);
            FromCartesian(index, roomSizeM, maxLengthPix);
        }

        // sets THE CENTER of the source according to new meters
        public void SetXYMeterCenter(int index, double newXM, double newYM, double roomSizeM, double maxLengthPix)
        {
            // Takes the center in meters; pixels follow from UpdatePixels and polar values from
            // the new meters.
            if (index == _xPix.Count - 1)
            {
                _xM[index] = newXM;
                _yM[index] = newYM;
                UpdatePixels(index, Coordinate.X, roomSizeM, maxLengthPix);
                UpdatePixels(index, Coordinate.Y, roomSizeM, maxLengthPix);
                FromCartesian(index, roomSizeM, maxLengthPix);
                LastIsMoved(roomSizeM, maxLengthPix);
                return;
            }
            _xM[index] = newXM;
            _yM[index] = newYM;
            UpdatePixels(index, Coordinate.X, roomSizeM, maxLengthPix);
            UpdatePixels(index, Coordinate.Y, roomSizeM, maxLengthPix);
            FromCartesian(index, roomSizeM, maxLengthPix);
        }
        public void SetXMeterCenter(int index, double newXM, double roomSizeM, double maxLengthPix)
        {
            if (index == _xPix.Count - 1)
            {
                _xM[index] = newXM;
                UpdatePixels(index, Coordinate.X, roomSizeM, maxLengthPix);
                FromCartesian(index, roomSizeM, maxLengthPix);
                LastIsMoved(roomSizeM, maxLengthPix);
                return;
            }
            _xM[index] = newXM;
            UpdatePixels(index, Coordinate.X, roomSizeM, maxLengthPix);
            FromCartesian(index, roomSizeM, maxLengthPix);
        }
        public void SetYMeterCenter(int index, double newYM, double roomSizeM, double maxLengthPix)
        {
            if (index == _xPix.Count - 1)
            {
                _yM[index] = newYM;
                UpdatePixels(index, Coordinate.Y, roomSizeM, maxLengthPix);
                FromCartesian(index, roomSizeM, maxLengthPix);
                LastIsMoved(roomSizeM, maxLengthPix);
                return;
            }
            _yM[index] = newYM;
            UpdatePixels(index, Coordinate.Y, roomSizeM, maxLengthPix);
            FromCartesian(index, roomSizeM, maxLengthPix);
        }
        public void SetZMeterCenter(int index, double newZM, double roomSizeM, double maxLengthPix)
        {
            if (index == _xPix.Count - 1)
            {
                _zM[index] = newZM;
                UpdatePixels(index, Coordinate.Z, roomSizeM, maxLengthPix);
                FromCartesian(index, roomSizeM, maxLengthPix);
                LastIsMoved(roomSizeM, maxLengthPix);
                return;
            }
            _zM[index] = newZM;
            UpdatePixels(index, Coordinate.Z, roomSizeM, maxLengthPix);
            FromCartesian(index, roomSizeM, maxLengthPix);
        }

        #endregion


        #region \\ GET SOUCE COORDINATES //
        // current coordinates
        public double GetXPixCenter(int index)
        {
            // The center getters return the stored values with no conversion. An index outside the
            // list makes the List indexer throw ArgumentOutOfRangeException.
            return _xPix[index];
        }
        public double GetYPixCenter(int index)
        {
            return _yPix[index];
        }
        public double GetZPixCenter(int index)
        {
            return _zPix[index];
        }

        public double GetXMCenter(int index)
        {
            return _xM[index];
        }
        public double GetYMCenter(int index)
        {
            return _yM[index];
        }
        public double GetZMCenter(int index)
        {
            return _zM[index];
        }

        /// <summary>
        /// Inverse of the corner setters: center minus half the object size, using the mic size
        /// only for the listener slot. Example: a center of 110 with a half of 10 gives 100.
        /// </summary>
        public double GetXPixCorner(int index)
        {
            if (index == _xPix.Count - 1)
                return _xPix[index] - _micSizePixHalf;
            return _xPix[index] - _srcSizePixHalf;
        }
        public double GetYPixCorner(int index)
        {
            if (index == _xPix.Count - 1)
                return _yPix[index] - _micSizePixHalf;
            return _yPix[index] - _srcSizePixHalf;
        }
        public double GetZPixCorner(int index)
        {
            if (index == _xPix.Count - 1)
                return _zPix[index] - _micSizePixHalf;
            return _zPix[index] - _srcSizePixHalf;
        }
        /// <summary>
        /// Meter corners subtract the meter half sizes, so they agree with the pixel corners only
        /// while the pixel and meter sizes use the same ratio as the room and canvas.
        /// </summary>
        public double GetXMCorner(int index)
        {
            if (index == _xPix.Count - 1)
                return _xM[index] - _micSizeMHalf;
            return _xM[index] - _srcSizeMHalf;
        }
        public double GetYMCorner(int index)
        {
            if (index == _xPix.Count - 1)
                return _yM[index] - _micSizeMHalf;
            return _yM[index] - _srcSizeMHalf;
        }
        public double GetZMCorner(int index)
        {
            if (index == _xPix.Count - 1)
                return _zM[index] - _micSizeMHalf;
            return _zM[index] - _srcSizeMHalf;
        }

        /// <summary>
        /// Converts only the chosen axis from pixels to meters. The three checks are independent
        /// and exactly one matches.
        /// </summary>
        private void UpdateMeters(int index, Coordinate coor, double roomSizeM, double maxLengthPix)
        {
            if (coor == Coordinate.X)
                _xM[index] = PixelToMeter(_xPix[index], roomSizeM, maxLengthPix);
            if (coor == Coordinate.Y)
                _yM[index] = PixelToMeter(_yPix[index], roomSizeM, maxLengthPix);
            // Pixel z counts from the opposite end. Example: a 10 m room on 500 px with zPix 100
            // gives 2 m, so zM is 8 m.
            if (coor == Coordinate.Z)
                _zM[index] = roomSizeM - PixelToMeter(_zPix[index], roomSizeM, maxLengthPix);
        }
        /// <summary>
        /// Inverse of UpdateMeters: writes the pixel value for one axis from its meter value.
        /// </summary>
        private void UpdatePixels(int index, Coordinate coor, double roomSizeM, double maxLengthPix)
        {
            if (coor == Coordinate.X)
                _xPix[index] = MeterToPixel(_xM[index], roomSizeM, maxLengthPix);
            if (coor == Coordinate.Y)
                _yPix[index] = MeterToPixel(_yM[index], roomSizeM, maxLengthPix);
            // Example: zM 8 in a 10 m room on 500 px gives 10 - 8 = 2 m, which is 100 px. This
            // round-trips with UpdateMeters.
            if (coor == Coordinate.Z)
                _zPix[index] = MeterToPixel(roomSizeM - _zM[index], roomSizeM, maxLengthPix);
        }
        #endregion



        #region \\ SET SOURCE COORDINATES POLAR //

        /// <summary>
        /// Clamps the angles and converts the radius to pixels. It then shortens the radius so
        /// that, along the given azimuth, the source stays inside the canvas. Finally it stores the
        /// radius back in meters and places the source with FromPolar.
        /// </summary>
        public void SetPolarCoor(int index, double rM, double azi, double ele, double roomSizeM, double maxLengthPix)
        {
            // Keeps the azimuth within [-180, 180]. For example, 200 becomes 180 and -270 becomes
            // -180; values already inside are kept.
            if (azi >= 0)
            {
                _azi[index] = azi <= 180 ? azi : 180;
            }
            else
            {
                _azi[index] = azi >= -180 ? azi : -180;
            }
            // Elevation is clamped to [-90, 90] and stored; FromPolar does not read it, so it
            // never moves the source.
            if (ele >= 0)
            {
                _ele[index] = ele <= 90 ? ele : 90;
            }
            else
            {
                _ele[index] = ele >= -90 ? ele : -90;
            }
            // Shifting by 90 degrees turns the azimuth into a plain angle whose cosine gives the
            // horizontal share and whose sine gives the vertical share of a step along that
            // direction.
            double aziWoOffset = ((_azi[index] - 90) * Math.PI) / 180;
            // set r management range of source needed
            _rPix[index] = MeterToPixel(rM, roomSizeM, maxLengthPix);
            // Azimuths from -90 to 90 point toward smaller y, so the vertical limit is the gap to
            // the y = 0 edge; other azimuths are limited by the gap to the far edge.
            if (_azi[index] >= -90 && _azi[index] <= 90)
            {
                // pixR is the radius at which the horizontal offset reaches half the canvas minus
                // half a source. It is measured from the canvas middle, not from the listener's x.
                // At azimuth 0 the cosine is nearly zero, so pixR is huge and does not limit the
                // radius.
                double pixR = Math.Abs((maxLengthPix / 2 - _srcSizePix / 2) / Math.Cos(aziWoOffset));
                // Example: a 500 px canvas, srcSizePix 20, listener y 250 and azimuth 0 give sin =
                // -1, so pixD = 240. A requested 300 px radius is cut to 240.
                double pixD = Math.Abs((_yPix.Last() - _srcSizePix / 2) / Math.Sin(aziWoOffset));
                _rPix[index] = Math.Min(Math.Min(_rPix[index], pixR), pixD);
            }
            else
            {
                double pixR = Math.Abs((maxLengthPix / 2 - _srcSizePix / 2) / Math.Cos(aziWoOffset));
                // Example: azimuth 180, a 500 px canvas, listener y 250 and srcSizePix 20 give sin
                // = 1, so pixD = 500 - 250 - 10 = 240.
                double pixD = Math.Abs((maxLengthPix - _yPix.Last() - _srcSizePix / 2) / Math.Sin(aziWoOffset));
                _rPix[index] = Math.Min(Math.Min(_rPix[index], pixR), pixD);
            }
            // FromPolar reads _rM, so the limited radius must be written back in meters first,
            // keeping _rM and _rPix in agreement.
            _rM[index] = PixelToMeter(_rPix[index], roomSizeM, maxLengthPix);
            // set xyz
            FromPolar(index, roomSizeM, maxLengthPix);
        }
        /// <summary>
        /// Only the azimuth changes; the stored radius is reused without the canvas limit that
        /// SetPolarCoor applies.
        /// </summary>
        public void SetAzimuth(int index, double azi, double roomSizeM, double maxLengthPix)
        {
            if (azi >= 0)
            {
                _azi[index] = azi <= 180 ? azi : 180;
            }
            else
            {
                _azi[index] = azi >= -180 ? azi : -180;
            }
            FromPolar(index, roomSizeM, maxLengthPix);
        }
        /// <summary>
        /// Applies the same canvas limit as SetPolarCoor but without subtracting half the source
        /// size, and it uses the azimuth already stored.
        /// </summary>
        public void SetRadiusM(int index, double rM, double roomSizeM, double maxLengthPix)
        {
            _rPix[index] = MeterToPixel(rM, roomSizeM, maxLengthPix);
            double aziWoOffset = ((_azi[index] - 90) * Math.PI) / 180;
            if (_azi[index] >= -90 && _azi[index] <= 90)
            {
                double pixR = Math.Abs(maxLengthPix / 2 / Math.Cos(aziWoOffset));
                double pixD = Math.Abs((_yPix.Last()) / Math.Sin(aziWoOffset));
                _rPix[index] = Math.Min(Math.Min(_rPix[index], pixR), pixD);
            }
            else
            {
                double pixR = Math.Abs(maxLengthPix / 2 / Math.Cos(aziWoOffset));
                double pixD = Math.Abs((maxLengthPix - _yPix.Last()) / Math.Sin(aziWoOffset));
                _rPix[index] = Math.Min(Math.Min(_rPix[index], pixR), pixD);
            }
            _rM[index] = PixelToMeter(_rPix[index], roomSizeM, maxLengthPix);
            FromPolar(index, roomSizeM, maxLengthPix);
        }
        /// <summary>
        /// FromPolar depends only on radius and azimuth, so a new elevation is stored but leaves
        /// the computed position where it was.
        /// </summary>
        public void SetElevation(int index, double ele, double roomSizeM, double maxLengthPix)
        {
            if (ele >= 0)
            {
                _ele[index] = ele <= 90 ? ele : 90;
            }
            else
            {
                _ele[index] = ele >= -90 ? ele : -90;
            }
            FromPolar(index, roomSizeM, maxLengthPix);
        }
        #endregion


        #region \\ GET SOURCE COORDINATES POLAR //
        /// <summary>
        /// Returns the stored value. It was last written either by a clamped setter or by
        /// FromCartesian, which gives values in (-180, 180].
        /// </summary>
        public double GetAzimuth(int index)
        {
            return _azi[index];
        }
        public double GetElevation(int index)
        {
            return _ele[index];
        }
        public double GetRadiusM(int index)
        {
            return _rM[index];
        }
        /// <summary>
        /// _rPix is written by FromCartesian and the radius setters; FromPolar does not update it.
        /// </summary>
        public double GetRadiusPix(int index)
        {
            return _rPix[index];
        }
        // calculating new xy from azi, ele, r        
        private void FromPolar(int index, double roomSizeM, double maxLengthPix)
        {
            // Turns the clockwise-from-up azimuth into a counterclockwise-from-right angle.
            // Azimuth 0 gives 90 degrees, so x = 0 and y = r; azimuth 90 gives 0 degrees, so x = r
            // and y = 0.
            double aziWoOffset = ((90 - _azi[index]) * Math.PI) / 180;

            _xM[index] = _rM[index] * Math.Cos(aziWoOffset);            // x = r * cos(azi)
            _yM[index] = _rM[index] * Math.Sin(aziWoOffset);            // y = r * sin(azi)
            // no direction -> 0 instead of 9.9999999999999984E-14
            if (_xM[index] > -0.001 && _xM[index] < 0.001)
            {
                // Offsets within 1 mm of zero are snapped to exactly 0.
                _xM[index] = 0;
            }
            if (_yM[index] > -0.001 && _yM[index] < 0.001)
            {
                _yM[index] = 0;
            }

            // The offset is added to the listener position. y is subtracted because a positive
            // offset means smaller y on the plan. Example: listener at (5, 5) m, r 2, azimuth 0
            // gives (5, 3).
            _xM[index] = _xM.Last() + _xM[index];                       // moving to xPos of the listener
            _yM[index] = _yM.Last() - _yM[index];                       // moving to yPos of the listener
            // Only the X and Y pixels are refreshed; z is not touched by polar placement.
            UpdatePixels(index, Coordinate.X, roomSizeM, maxLengthPix);
            UpdatePixels(index, Coordinate.Y, roomSizeM, maxLengthPix);
        }
        /// <summary>
        /// Inverse of FromPolar: the offset from the listener, with the y sign flipped so that
        /// positive means toward smaller y. Only radius and azimuth are written; elevation keeps
        /// its last value.
        /// </summary>
        private void FromCartesian(int index, double roomSizeM, double maxLengthPix)
        {
            double xDist = _xM[index] - _xM.Last();
            double yDist = _yM.Last() - _yM[index];
            // calc r
            _rM[index] = Math.Sqrt(Math.Pow(xDist, 2) + Math.Pow(yDist, 2));            // r = sqrt(x^2 + y^2)
            _rPix[index] = MeterToPixel(_rM[index], roomSizeM, maxLengthPix);
            // calc azi
            if (xDist >= 0 && yDist >= 0)    // up right
            {
                // The four quadrant tests do not overlap, so exactly one runs. Example: xDist 1
                // and yDist 1 give atan 45, so the azimuth is 45. With xDist 0 and yDist positive,
                // the ratio is +infinity, atan is 90, and the azimuth is 0.
                _azi[index] = 90 - Math.Atan(yDist / xDist) * (180.0 / Math.PI);
            }
            if (xDist < 0 && yDist >= 0)     // up left
            {
                // Example: xDist -1 and yDist 1 give atan(-1) = -45, so the azimuth is -45.
                _azi[index] = -90 - Math.Atan(yDist / xDist) * (180.0 / Math.PI);
            }
            if (xDist < 0 && yDist < 0)      // down left
            {
                // Example: xDist -1 and yDist -1 give atan(1) = 45, so the azimuth is -135.
                _azi[index] = -90 - Math.Atan(yDist / xDist) * (180.0 / Math.PI);
            }
            if (xDist >= 0 && yDist < 0)     // down right
            {
                // Example: xDist 1 and yDist -1 give atan(-1) = -45, so the azimuth is 135. With
                // xDist 0 and yDist negative, the ratio is -infinity, so the azimuth is 180.
                _azi[index] = 90 - Math.Atan(yDist / xDist) * (180.0 / Math.PI);
            }
        }
        #endregion



        #region \\ SET LISTENER COORDINATES //        

        // sets THE CENTER of the listener according to new pixels
        public void SetLastXYPixelCenter(double newXPixel, double newYPixel, double roomSizeM, double maxLengthPix)
        {
            // Listener setters write straight to the last slot and do not compute polar values for
            // the listener itself; only the sources are refreshed.
            _xPix[_xPix.Count - 1] = newXPixel;
            _yPix[_yPix.Count - 1] = newYPixel;
            UpdateMeters(_xPix.Count - 1, Coordinate.X, roomSizeM, maxLengthPix);
            UpdateMeters(_xPix.Count - 1, Coordinate.Y, roomSizeM, maxLengthPix);
            LastIsMoved(roomSizeM, maxLengthPix);
        }

        public void SetLastXPixelCenter(double newXPixel, double roomSizeM, double maxLengthPix)
        {
            _xPix[_xPix.Count - 1] = newXPixel;
            UpdateMeters(_xPix.Count - 1, Coordinate.X, roomSizeM, maxLengthPix);
            LastIsMoved(roomSizeM, maxLengthPix);
        }
        public void SetLastYPixelCenter(double newYPixel, double roomSizeM, double maxLengthPix)
        {
            _yPix[_yPix.Count - 1] = newYPixel;
            UpdateMeters(_yPix.Count - 1, Coordinate.Y, roomSizeM, maxLengthPix);
            LastIsMoved(roomSizeM, maxLengthPix);
        }

        /// <summary>
        /// Z is converted with the room-height flip. The sources are still refreshed even though
        /// their radius and azimuth depend only on x and y.
        /// </summary>
        public void SetLastZPixelCenter(double newZPixel, double roomSizeM, double maxLengthPix)
        {
            _zPix[_zPix.Count - 1] = newZPixel;
            UpdateMeters(_zPix.Count - 1, Coordinate.Z, roomSizeM, maxLengthPix);
            LastIsMoved(roomSizeM, maxLengthPix);
        }

        // sets THE CENTER of the listener according to new meters
        public void SetLastXYMeterCenter(double newXM, double newYM, double roomSizeM, double maxLengthPix)
        {
            // Meter-side listener setter: it derives pixels, then refreshes the sources.
            _xM[_xM.Count - 1] = newXM;
            _yM[_yM.Count - 1] = newYM;
            UpdatePixels(_xM.Count - 1, Coordinate.X, roomSizeM, maxLengthPix);
            UpdatePixels(_yM.Count - 1, Coordinate.Y, roomSizeM, maxLengthPix);
            LastIsMoved(roomSizeM, maxLengthPix);
        }
        public void SetLastXMeterCenter(double newXM, double roomSizeM, double maxLengthPix)
        {
            _xM[_xM.Count - 1] = newXM;
            UpdatePixels(_xM.Count - 1, Coordinate.X, roomSizeM, maxLengthPix);
            LastIsMoved(roomSizeM, maxLengthPix);
        }
        public void SetLastYMeterCenter(double newYM, double roomSizeM, double maxLengthPix)
        {
            _yM[_yM.Count - 1] = newYM;
            UpdatePixels(_yM.Count - 1, Coordinate.Y, roomSizeM, maxLengthPix);
            LastIsMoved(roomSizeM, maxLengthPix);
        }
        public void SetLastZMeterCenter(double newZM, double roomSizeM, double maxLengthPix)
        {
            _zM[_zM.Count - 1] = newZM;
            UpdatePixels(_zM.Count - 1, Coordinate.Z, roomSizeM, maxLengthPix);
            LastIsMoved(roomSizeM, maxLengthPix);
        }

        // sets THE CORNER of the listener according to new pixels
        public void SetLastXYPixelCorner(double newXPixel, double newYPixel, double roomSizeM, double maxLengthPix)
        {
            // The corner gets the mic half size added to become the listener center, matching
            // GetLastXPixCorner.
            _xPix[_xPix.Count - 1] = newXPixel + _micSizePixHalf;
            _yPix[_yPix.Count - 1] = newYPixel + _micSizePixHalf;
            UpdateMeters(_xPix.Count - 1, Coordinate.X, roomSizeM, maxLengthPix);
            UpdateMeters(_xPix.Count - 1, Coordinate.Y, roomSizeM, maxLengthPix);
            LastIsMoved(roomSizeM, maxLengthPix);
        }

        public void SetLastXPixelCorner(double newXPixel, double roomSizeM, double maxLengthPix)
        {
            _xPix[_xPix.Count - 1] = newXPixel + _micSizePixHalf;
            UpdateMeters(_xPix.Count - 1, Coordinate.X, roomSizeM, maxLengthPix);
            LastIsMoved(roomSizeM, maxLengthPix);
        }
        public void SetLastYPixelCorner(double newYPixel, double roomSizeM, double maxLengthPix)
        {
            _yPix[_yPix.Count - 1] = newYPixel + _micSizePixHalf;
            UpdateMeters(_yPix.Count - 1, Coordinate.Y, roomSizeM, maxLengthPix);
            LastIsMoved(roomSizeM, maxLengthPix);
        }
        public void SetLastZPixelCorner(double newZPixel, double roomSizeM, double maxLengthPix)
        {
            _zPix[_zPix.Count - 1] = newZPixel + _micSizePixHalf;
            UpdateMeters(_zPix.Count - 1, Coordinate.Z, roomSizeM, maxLengthPix);
            LastIsMoved(roomSizeM, maxLengthPix);
        }

        // sets THE CORNER of the listener according to new meters
        public void SetLastXYMeterCorner(double newXM, double newYM, double roomSizeM, double maxLengthPix)
        {
            _xM[_xM.Count - 1] = newXM + _micSizeMHalf;
            _yM[_yM.Count - 1] = newYM + _micSizeMHalf;
            UpdatePixels(_xM.Count - 1, Coordinate.X, roomSizeM, maxLengthPix);
            UpdatePixels(_yM.Count - 1, Coordinate.Y, roomSizeM, maxLengthPix);
            LastIsMoved(roomSizeM, maxLengthPix);
        }
        public void SetLastXMeterCorner(double newXM, double roomSizeM, double maxLengthPix)
        {
            _xM[_xM.Count - 1] = newXM + _micSizeMHalf;
            UpdatePixels(_xM.Count - 1, Coordinate.X, roomSizeM, maxLengthPix);
            LastIsMoved(roomSizeM, maxLengthPix);
        }
        public void SetLastYMeterCorner(double newYM, double roomSizeM, double maxLengthPix)
        {
            _yM[_yM.Count - 1] = newYM + _micSizeMHalf;
            UpdatePixels(_yM.Count - 1, Coordinate.Y, roomSizeM, maxLengthPix);
            LastIsMoved(roomSizeM, maxLengthPix);
        }
        public void SetLastZMeterCorner(double newZM, double roomSizeM, double maxLengthPix)
        {
            _zM[_zM.Count - 1] = newZM + _micSizeMHalf;
            UpdatePixels(_zM.Count - 1, Coordinate.Z, roomSizeM, maxLengthPix);
            LastIsMoved(roomSizeM, maxLengthPix);
        }
        #endregion

        #region \\ GET LISTENER COORDINATES //
        // current coordinates
        public double GetLastXPixCenter()
        {
            // Last() reads the listener slot, the same value as GetXPixCenter(Count - 1).
            return _xPix.Last();
        }
        public double GetLastYPixCenter()
        {
            return _yPix.Last();
        }
        public double GetLastZPixCenter()
        {
            return _zPix.Last();
        }

        public double GetLastXMCenter()
        {
            return _xM.Last();
        }
        public double GetLastYMCenter()
        {
            return _yM.Last();
        }
        public double GetLastZMCenter()
        {
            return _zM.Last();
        }

        /// <summary>
        /// The listener corner is its center minus the mic half size, the inverse of the
        /// SetLast...Corner setters.
        /// </summary>
        public double GetLastXPixCorner()
        {
            return _xPix.Last() - _micSizePixHalf;
        }
        public double GetLastYPixCorner()
        {
            return _yPix.Last() - _micSizePixHalf;
        }
        public double GetLastZPixCorner()
        {
            return _zPix.Last() - _micSizePixHalf;
        }

        public double GetLastXMCorner()
        {
            return _xM.Last() - _micSizeMHalf;
        }
        public double GetLastYMCorner()
        {
            return _yM.Last() - _micSizeMHalf;
        }
        public double GetLastZMCorner()
        {
            return _zM.Last() - _micSizeMHalf;
        }
        #endregion


        #region \\ UTILITY METHODS //
        /// <summary>
        /// Runs after every listener move and works in one of two modes chosen by _isSizeUpdated.
        /// The loops stop before Count-1, so the listener is never measured against itself.
        /// </summary>
        private void LastIsMoved(double roomSizeM, double maxLengthPix)
        {
            // After a room resize, each source keeps its meter radius and azimuth and is placed
            // again around the listener at the new scale.
            if (_isSizeUpdated)
            {
                for (int i = 0; i < _xPix.Count - 1; i++)
                {
                    FromPolar(i, roomSizeM, maxLengthPix);
                }
                // Clearing the flag limits the rebuild to the one listener move made by
                // UpdateRoomSize; later moves use the other mode.
                _isSizeUpdated = false;
            }
            else
            {
                // Normal mode: sources keep their cartesian position and only their radius and
                // azimuth relative to the moved listener are recomputed.
                for (int i = 0; i < _xPix.Count - 1; i++)
                {
                    FromCartesian(i, roomSizeM, maxLengthPix);
                }
            }
        }

        // returns meters in double
        private double PixelToMeter(double pixel, double roomSizeM, double maxLengthPix)
        {
            // Example: 250 px × 10 m / 500 px = 5 m. This is double division, so a zero
            // maxLengthPix gives infinity or NaN instead of an exception.
            return pixel * roomSizeM / maxLengthPix;
        }
        // returns pixels in double
        private double MeterToPixel(double meter, double roomSizeM, double maxLengthPix)
        {
            // Example: 2 m × 500 px / 10 m = 100 px, the inverse of PixelToMeter.
            return meter * maxLengthPix / roomSizeM;
        }
        #endregion
    }
}
