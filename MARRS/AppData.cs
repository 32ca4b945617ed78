using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MARRS
{
    /// <summary>
    /// App data storage and operations
    /// </summary>
    public class AppData
    {

        // Object arrays
        private List<double> _srcPixX, _srcPixY, _srcPixZ;
        private List<double> _srcMX, _srcMY, _srcMZ;
        private List<double> _srcAzi, _srcRadiusM;
        private double _srcSizePx;
        private double _micPixX, _micPixY, _micPixZ;
        private double _micMX, _micMY, _micMZ;
        private double _micSize;
        private double _anchorPixX, _anchorPixY, _anchorPixZ;
        private double _anchorMX, _anchorMY, _anchorMZ, _anchorRadiusM, _anchorAzi;
        private double _anchorSize;

        // Additional parameters
        private double _maxPixelLength;

        /// <summary>
        /// Side length of the square drawing area in pixels, mapping to 10 m; changing it rebuilds
        /// every pixel position.
        /// </summary>
        public double MaxPixelLength
        {
            get
            {
                return _maxPixelLength;
            }
            set
            {
                // Skips the full rebuild when the value does not change.
                if (_maxPixelLength != value)
                {
                    _maxPixelLength = value;

                    // Update everything
                    RecalculateAllCoordinates();
                }
            }
        }

        public double SrcSizePx { get => _srcSizePx; set => _srcSizePx = value; }
        public double MicSize { get => _micSize; set => _micSize = value; }
        public double AnchorSize { get => _anchorSize; set => _anchorSize = value; }

        /// <summary>
        /// Constructor
        /// </summary>
        public AppData()
        {
            int sourceCount = Constants.MAX_SOURCE_NUM;

            // Create arrays
            _srcPixX = Enumerable.Repeat(0.0d, sourceCount).ToList();
            _srcPixY = Enumerable.Repeat(0.0d, sourceCount).ToList();
            _srcPixZ = Enumerable.Repeat(0.0d, sourceCount).ToList();

            _srcMX = Enumerable.Repeat(0.0d, sourceCount).ToList();
            _srcMY = Enumerable.Repeat(0.0d, sourceCount).ToList();
            _srcMZ = Enumerable.Repeat(1.0d, sourceCount).ToList();

            _srcAzi = Enumerable.Repeat(0.0d, sourceCount).ToList();
            _srcRadiusM = Enumerable.Repeat(1.0d, sourceCount).ToList();

            _srcSizePx = 0.0d;

            // Generate Mock data - 32 source
            int azimuthStep = 12;
            int firstIndex = 0;
            int radiusM = 4;
            _srcAzi[firstIndex] = -azimuthStep;
            _srcAzi[firstIndex + 1] = azimuthStep;
            _srcAzi[firstIndex + 2] = 0;

            _srcRadiusM[firstIndex] = radiusM;
            _srcRadiusM[firstIndex + 1] = radiusM;
            _srcRadiusM[firstIndex + 2] = radiusM;

            // Fills indices 3..18 with pairs at ±24..±108 degrees.
            for (int i = 0; i < 8; i++)
            {
                _srcAzi[firstIndex + 3 + i * 2] = -azimuthStep * (i + 2);
                _srcAzi[firstIndex + 4 + i * 2] = azimuthStep * (i + 2);

                _srcRadiusM[firstIndex + 3 + i * 2] = radiusM;
                _srcRadiusM[firstIndex + 4 + i * 2] = radiusM;
            }

            // Second ring at 3 m, 15 degrees apart; indices 20..31 receive ±30..±105 degrees.
            firstIndex = 17;
            azimuthStep = 15;
            radiusM = 3;
            _srcAzi[firstIndex] = -azimuthStep;
            _srcAzi[firstIndex + 1] = azimuthStep;
            _srcAzi[firstIndex + 2] = 0;

            _srcRadiusM[firstIndex] = radiusM;
            _srcRadiusM[firstIndex + 1] = radiusM;
            _srcRadiusM[firstIndex + 2] = radiusM;

            for (int i = 0; i < 6; i++)
            {
                _srcAzi[firstIndex + 3 + i * 2] = -azimuthStep * (i + 2);
                _srcAzi[firstIndex + 4 + i * 2] = azimuthStep * (i + 2);

                _srcRadiusM[firstIndex + 3 + i * 2] = radiusM;
                _srcRadiusM[firstIndex + 4 + i * 2] = radiusM;
            }

            // Mock anchor
            _anchorPixX = 0;
            _anchorPixY = 0;
            _anchorPixZ = 0;

            _anchorMX = 0;
            _anchorMY = 0;
            _anchorMZ = 1;

            _anchorRadiusM = 3;
            _anchorAzi = 30.0d;

            // Mock microphone position
            _micPixX = 0.0d;
            _micPixY = 0.0d;
            _micPixZ = 0.0d;

            _micMX = 5.0d;
            _micMY = 5.0d;
            _micMZ = 1.0d;

            // Must be nonzero before any PixelToMeter call, which divides by it.
            _maxPixelLength = 1;
            // End of Mock data part

            MicSize = 0.0d;
            AnchorSize = 0.0d;

            // Must run last so pixel and metre values agree with the polar data above.
            RecalculateAllCoordinates();
        }

        /// <summary>
        /// X coordinate
        /// </summary>
        /// <param name="type">Object type</param>
        /// <param name="unit">Mesurement unit [m] [px] [deg]</param>
        /// <param name="objectID">Source ID</param>
        /// <returns></returns>
        public double GetObjectX(ObjectType type, MeasurementUnit unit, int objectID = 0)
        {
            double val = 0.0d;

            // Anchor position in meters and in pixels
            if (type == ObjectType.anchor)
            {
                val = unit == MeasurementUnit.meters ? _anchorMX : _anchorPixX;

            }

            // Microphone position in meters and in pixels
            if (type == ObjectType.mic)
            {
                val = unit == MeasurementUnit.meters ? _micMX : _micPixX;
            }

            // Source position in meters and in pixels
            if (type == ObjectType.source)
            {
                val = unit == MeasurementUnit.meters ? _srcMX[objectID] : _srcPixX[objectID];
            }

            return val;
        }

        /// <summary>
        /// Y coordinate
        /// </summary>
        /// <param name="type">Object type</param>
        /// <param name="unit">Mesurement unit [m] [px] [deg]</param>
        /// <param name="objectID">Source ID</param>
        /// <returns></returns>
        public double GetObjectY(ObjectType type, MeasurementUnit unit, int objectID = 0)
        {
            double val = 0.0d;

            // Anchor position in meters and in pixels
            if (type == ObjectType.anchor)
            {
                val = unit == MeasurementUnit.meters ? _anchorMY : _anchorPixY;

            }

            // Microphone position in meters and in pixels
            if (type == ObjectType.mic)
            {
                val = unit == MeasurementUnit.meters ? _micMY : _micPixY;
            }

            // Source position in meters and in pixels
            if (type == ObjectType.source)
            {
                val = unit == MeasurementUnit.meters ? _srcMY[objectID] : _srcPixY[objectID];
            }

            return val;
        }

        /// <summary>
        /// Z coordinate
        /// </summary>
        /// <param name="type">Object type</param>
        /// <param name="unit">Mesurement unit [m] [px] [deg]</param>
        /// <param name="objectID">Source ID</param>
        /// <returns></returns>
        public double GetObjectZ(ObjectType type, MeasurementUnit unit, int objectID = 0)
        {
            double val = 0.0d;
            // Anchor position in meters and in pixels
            if (type == ObjectType.anchor)
            {
                val = unit == MeasurementUnit.meters ? _anchorMZ : _anchorPixZ;

            }

            // Microphone position in meters and in pixels
            if (type == ObjectType.mic)
            {
                val = unit == MeasurementUnit.meters ? _micMZ : _micPixZ;
            }

            // Source position in meters and in pixels
            if (type == ObjectType.source)
            {
                val = unit == MeasurementUnit.meters ? _srcMZ[objectID] : _srcPixZ[objectID];
            }

            return val;
        }

        /// <summary>
        /// Get azimuth relative to microhone position
        /// </summary>
        /// <param name="type">Acnhor, source, microhone is zero position angle</param>
        /// <param name="objectID">Source ID</param>
        /// <returns></returns>
        public double GetObjectAzimuth(ObjectType type, int objectID = 0)
        {
            double val = 0.0d;
            // Anchor angle in degrees
            if (type == ObjectType.anchor)
            {
                val = _anchorAzi;
            }

            // Source angle in degrees
            if (type == ObjectType.source)
            {
                val = _srcAzi[objectID];
            }

            return val;
        }

        /// <summary>
        /// Get distance from microphone to object
        /// </summary>
        /// <param name="type">Anchor, souce</param>
        /// <param name="objectID">Source identificator</param>
        /// <returns>Distance in meters</returns>
        public double GetObjectDistance(ObjectType type, int objectID = 0)
        {
            double val = 0.0d;
            // Anchor radius in meters
            if (type == ObjectType.anchor)
            {
                val = _anchorRadiusM;
            }

            // Source radius in meters
            if (type == ObjectType.source)
            {
                val = _srcRadiusM[objectID];
            }

            return val;
        }


        /// <summary>
        /// X coordinate
        /// </summary>
        /// <param name="val">Value </param>
        /// <param name="type">Object type</param>
        /// <param name="unit">Mesurement unit [m] [px] [deg]</param>
        /// <param name="objectID">Source ID</param>
        public void SetObjectX(double val, ObjectType type, MeasurementUnit unit, int objectID = 0)
        {
            // Anchor position in meters and in pixels
            if (type == ObjectType.anchor)
            {
                if (unit == MeasurementUnit.meters) _anchorMX = val;
                else _anchorPixX = val;
            }

            // Microphone position in meters and in pixels
            if (type == ObjectType.mic)
            {
                if (unit == MeasurementUnit.meters) _micMX = val;
                else _micPixX = val;
                // For the microphone, all three of its axes are resynced and every source and the
                // anchor get new azimuth and distance, since those are measured from the
                // microphone.
                RecalculateMicrophonePosition(unit);
            }

            // Source position in meters and in pixels
            if (type == ObjectType.source)
            {
                if (unit == MeasurementUnit.meters) _srcMX[objectID] = val;
                else _srcPixX[objectID] = val;
            }


            // Runs for every type, keeping the other unit of the axis just written in step.
            if (unit == MeasurementUnit.meters)
            {
                UpdatePixelsFromMeters(objectID, Coordinate.X, type);
            }
            else
            {
                UpdateMetersFromPixels(objectID, Coordinate.X, type);
            }
        }

        /// <summary>
        /// Y coordinate
        /// </summary>
        /// <param name="val">Value </param>
        /// <param name="type">Object type</param>
        /// <param name="unit">Mesurement unit [m] [px] [deg]</param>
        /// <param name="objectID">Source ID</param>
        public void SetObjectY(double val, ObjectType type, MeasurementUnit unit, int objectID = 0)
        {
            // Anchor position in meters and in pixels
            if (type == ObjectType.anchor)
            {
                if (unit == MeasurementUnit.meters) _anchorMY = val;
                else _anchorPixY = val;
            }

            // Microphone position in meters and in pixels
            if (type == ObjectType.mic)
            {
                if (unit == MeasurementUnit.meters) _micMY = val;
                else _micPixY = val;
                RecalculateMicrophonePosition(unit);
            }

            // Source position in meters and in pixels
            if (type == ObjectType.source)
            {
                if (unit == MeasurementUnit.meters) _srcMY[objectID] = val;
                else _srcPixY[objectID] = val;
            }

            if (unit == MeasurementUnit.meters)
            {
                UpdatePixelsFromMeters(objectID, Coordinate.Y, type);
            }
            else
            {
                UpdateMetersFromPixels(objectID, Coordinate.Y, type);
            }
        }

        /// <summary>
        /// Z coordinate
        /// </summary>
        /// <param name="val">Value </param>
        /// <param name="type">Object type</param>
        /// <param name="unit">Mesurement unit [m] [px] [deg]</param>
        /// <param name="objectID">Source ID</param>
        public void SetObjectZ(double val, ObjectType type, MeasurementUnit unit, int objectID = 0)
        {
            // Anchor position in meters and in pixels
            if (type == ObjectType.anchor)
            {
                if (unit == MeasurementUnit.meters) _anchorMZ = val;
                else _anchorPixZ = val;
            }

            // Microphone position in meters and in pixels
            if (type == ObjectType.mic)
            {
                if (unit == MeasurementUnit.meters) _micMZ = val;
                else _micPixZ = val;
            }

            // Source position in meters and in pixels
            if (type == ObjectType.source)
            {
                if (unit == MeasurementUnit.meters) _srcMZ[objectID] = val;
                else _srcPixZ[objectID] = val;
            }

            if (unit == MeasurementUnit.meters)
            {
                UpdatePixelsFromMeters(objectID, Coordinate.Z, type);
            }
            else
            {
                UpdateMetersFromPixels(objectID, Coordinate.Z, type);
            }
        }

         /// <summary>
        /// Set azimuth relative to microphone
        /// </summary>
        /// <param name="val">Angle</param>
        /// <param name="type">Object type</param>
        /// <param name="objectID">Source id</param>
        public void SetObjectAzimuth(double val, ObjectType type, int objectID = 0)
        {
            if (type == ObjectType.anchor)
            {
                _anchorAzi = val;
            }

            if (type == ObjectType.source)
            {
                _srcAzi[objectID] = val;
            }

            // Polar values are the source of truth here: metre and pixel X/Y are rebuilt from
            // them, while Z is left alone.
            FromPolar(type, objectID);

            return;
        }

        /// <summary>
        /// Set distance to microphone
        /// </summary>
        /// <param name="val">Distance in meters</param>
        /// <param name="type">Object type</param>
        /// <param name="objectID">Source id</param>
        public void SetObjectDistance(double val, ObjectType type, int objectID = 0)
        {
            if (type == ObjectType.anchor)
            {
                _anchorRadiusM = val;
            }

            if (type == ObjectType.source)
            {
                _srcRadiusM[objectID] = val;
            }

            FromPolar(type, objectID);

            return;
        }


        /// <summary>
        /// Calculate meter coordinates given pixels and plane
        /// </summary>
        /// <param name="index">Object id</param>
        /// <param name="coor">Coordinate [x] [y] [z]</param>
        /// <param name="type">Object type source, mic, anchor</param>
        private void UpdateMetersFromPixels(int index, Coordinate coor, ObjectType type)
        {
            // Source cooridantes
            if (type == ObjectType.source)
            {
                if (coor == Coordinate.X)
                {
                    _srcMX[index] = PixelToMeter(_srcPixX[index]);
                }

                if (coor == Coordinate.Y)
                {
                    _srcMY[index] = PixelToMeter(_srcPixY[index]);
                }

                if (coor == Coordinate.Z)
                {
                    // Z pixels count down from the top of a 10 m range, so pixel 0 is 10 m high;
                    // e.g. a height of 1 m sits at 9 m worth of pixels.
                    _srcMZ[index] = 10.0d - PixelToMeter(_srcPixZ[index]);
                }
            }

            // Anchor cooridantes
            if (type == ObjectType.anchor)
            {
                if (coor == Coordinate.X)
                {
                    _anchorMX = PixelToMeter(_anchorPixX);
                }

                if (coor == Coordinate.Y)
                {
                    _anchorMY = PixelToMeter(_anchorPixY);
                }

                if (coor == Coordinate.Z)
                {
                    _anchorMZ = 10.0d - PixelToMeter(_anchorPixZ);
                }
            }

            // Microphone cooridantes
            if (type == ObjectType.mic)
            {
                if (coor == Coordinate.X)
                {
                    _micMX = PixelToMeter(_micPixX);
                }

                if (coor == Coordinate.Y)
                {
                    _micMY = PixelToMeter(_micPixY);
                }

                if (coor == Coordinate.Z)
                {
                    _micMZ = 10.0d - PixelToMeter(_micPixZ);
                }
            }
        }

        /// <summary>
        /// Calculate pixel coordinates given meters and plane
        /// </summary>
        /// <param name="index">Object id</param>
        /// <param name="coor">Coordinate [x] [y] [z]</param>
        /// <param name="type">Object type source, mic, anchor</param>
        private void UpdatePixelsFromMeters(int index, Coordinate coor, ObjectType type)
        {
            if (type == ObjectType.source)
            {
                if (coor == Coordinate.X)
                {
                    _srcPixX[index] = MeterToPixel(_srcMX[index]);
                }

                if (coor == Coordinate.Y)
                {
                    _srcPixY[index] = MeterToPixel(_srcMY[index]);
                }

                if (coor == Coordinate.Z)
                {
                    _srcPixZ[index] = MeterToPixel(10.0d - _srcMZ[index]);
                }
            }

            // Recalculate microphone position to pixels
            if (type == ObjectType.mic)
            {
                if (coor == Coordinate.X)
                {
                    _micPixX = MeterToPixel(_micMX);
                }

                if (coor == Coordinate.Y)
                {
                    _micPixY = MeterToPixel(_micMY);
                }

                if (coor == Coordinate.Z)
                {
                    _micPixZ = MeterToPixel(10.0d - _micMZ);
                }
            }

            // Recalculate anchor position to pixels
            if (type == ObjectType.anchor)
            {
                if (coor == Coordinate.X)
                {
                    _anchorPixX = MeterToPixel(_anchorMX);
                }

                if (coor == Coordinate.Y)
                {
                    _anchorPixY = MeterToPixel(_anchorMY);
                }

                if (coor == Coordinate.Z)
                {
                    _anchorPixZ = MeterToPixel(10.0d - _anchorMZ);
                }
            }
        }


        /// <summary>
        /// Recalculate pixel units to meters
        /// </summary>
        /// <param name="pixel"></param>
        /// <returns></returns>
        public double PixelToMeter(double pixel)
        {
            // The drawing side represents 10 m: with _maxPixelLength 500, 250 px becomes 5 m.
            return pixel * 10 / _maxPixelLength;
        }

        /// <summary>
        /// Calculate pixel coordinates given meter coordinates
        /// </summary>
        /// <param name="meter"></param>
        /// <returns></returns>
        public double MeterToPixel(double meter)
        {
            // Inverse of PixelToMeter: with _maxPixelLength 500, 5 m becomes 250 px.
            return meter * _maxPixelLength / 10;
        }

        /// <summary>
        /// Converts meter coordinates to azimuth and distance
        /// </summary>
        /// <param name="type">Supply position of [mic], [source] or [anchor], other value simply does nothing</param>
        /// <param name="index">Source, if needed</param>
        private void FromCartesian(ObjectType type, int index = 0)
        {
            // Recalculate distance and azimuth
            if (type == ObjectType.source)
            {
                double x = _srcMX[index] - _micMX;
                double y = _srcMY[index] - _micMY;

                _srcRadiusM[index] = Math.Sqrt(Math.Pow(x, 2) + Math.Pow(y, 2));


                // When x and y are both 0, the radius is 0 and this branch divides 0 by 0, giving
                // NaN for the azimuth.
                if (x >= 0 && y <= 0)      // Quadrant 1
                {
                    // Example: x = 1, y = -1 gives 90 + (-45) = 45 degrees.
                    _srcAzi[index] = 90 + Math.Atan(y / x) * (180.0d / Math.PI);

                }
                if (x < 0 && y <= 0) // Quadrant 2
                {
                    // Example: x = -1, y = -1 gives 45 - 90 = -45 degrees.
                    _srcAzi[index] = (Math.Atan(y / x) * (180.0d / Math.PI)) - 90;
                }
                if (x < 0 && y > 0) // Quadrant 3
                {
                    // Example: x = -1, y = 1 gives -90 - 45 = -135 degrees, so left-hand angles
                    // run 0..-180.
                    _srcAzi[index] = -90 - (-Math.Atan(y / x) * (180.0d / Math.PI));
                }
                if (x >= 0 && y > 0)    // Quadrant 4
                {
                    // Example: x = 1, y = 1 gives 90 + 45 = 135 degrees.
                    _srcAzi[index] = 90 + Math.Atan(y / x) * (180.0d / Math.PI);

                }
            }

            if (type == ObjectType.anchor)
            {
                double x = _anchorMX - _micMX;
                double y = _anchorMY - _micMY;

                _anchorRadiusM = Math.Sqrt(Math.Pow(x, 2) + Math.Pow(y, 2));


                if (x >= 0 && y <= 0)      // Quadrant 1
                {
                    _anchorAzi = 90 + Math.Atan(y / x) * (180.0d / Math.PI);

                }
                if (x < 0 && y <= 0) // Quadrant 2
                {
                    _anchorAzi = (Math.Atan(y / x) * (180.0d / Math.PI)) - 90;
                }
                if (x < 0 && y > 0) // Quadrant 3
                {
                    _anchorAzi = -90 - (-Math.Atan(y / x) * (180.0d / Math.PI));
                }
                if (x >= 0 && y > 0)    // Quadrant 4
                {
                    _anchorAzi = 90 + Math.Atan(y / x) * (180.0d / Math.PI);

                }
            }
        }

        /// <summary>
        /// Get maximum radius limit in corridors [pixels] of corridor
        /// </summary>
        /// <param name="azimuth">Azi</param>
        /// <returns></returns>
        public double GetMaxRadiusPX(double azimuth)
        {
            double newAzimuth = Math.Abs(azimuth);

            double image_y = _micPixY;
            double image_x = _micPixX;

            // Divides by _micPixX, so a microphone on the left edge gives an infinite ratio (Atan
            // then returns 90).
            double quad1TopAngle = Math.Atan(image_y / image_x) * (180.0d / Math.PI);
            image_y = _maxPixelLength - _micPixY;

            double quad2TopAngle = 90 + Math.Atan(image_y / image_x) * (180.0d / Math.PI);

            double radius = 0.0d;
            // Azimuths beyond 180 in magnitude match neither branch and return 0.
            if (newAzimuth >= 0 && newAzimuth < 90)        // Quadrant 1 and 4
            {
                if (newAzimuth <= quad1TopAngle)
                {
                    radius = _micPixY / Math.Cos(newAzimuth * Math.PI / 180);
                }
                else
                {
                    radius = _micPixX / Math.Cos(newAzimuth * Math.PI / 180);
                }

            }

            if (newAzimuth >= 90 && newAzimuth <= 180)     // Quadrant 2 and 3
            {
                if (newAzimuth <= quad2TopAngle)
                {
                    radius = (MaxPixelLength - _micPixX) / Math.Abs(Math.Cos(newAzimuth * Math.PI / 180));
                }
                else
                {
                    radius = _micPixY / Math.Abs(Math.Cos(newAzimuth * Math.PI / 180));
                }
            }

            return radius;
        }

        /// <summary>
        /// Get maximum radius limit in corridors [meters] of corridor
        /// </summary>
        /// <param name="azimuth">Azi</param>
        /// <returns></returns>
        public double GetMaxRadiusM(double azimuth)
        {
            double newAzimuth = Math.Abs(azimuth);

            double image_y = _micPixY;
            double image_x = _micPixX;

            double quad1TopAngle = Math.Atan(image_y / image_x) * (180.0d / Math.PI);
            image_y = _maxPixelLength - _micPixY;

            double quad2TopAngle = 90 + Math.Atan(image_y / image_x) * (180.0d / Math.PI);

            double radius = 0.0d;
            if (newAzimuth >= 0 && newAzimuth < 90)        // Quadrant 1 and 4
            {
                if (newAzimuth <= quad1TopAngle)
                {
                    radius = _micPixY / Math.Abs(Math.Cos(newAzimuth * Math.PI / 180));
                }
                else
                {
                    radius = _micPixX / Math.Abs(Math.Cos(newAzimuth * Math.PI / 180));
                }

            }

            if (newAzimuth >= 90 && newAzimuth <= 180)     // Quadrant 2 and 3
            {
                if (newAzimuth <= quad2TopAngle)
                {
                    radius = (MaxPixelLength - _micPixX) / Math.Abs(Math.Cos(newAzimuth * Math.PI / 180));
                }
                else
                {
                    radius = _micPixY / Math.Abs(Math.Cos(newAzimuth * Math.PI / 180));
                }
            }

            return PixelToMeter(radius);
        }

        /// <summary>
        /// Given aziumth and radius calculates cartesian coordinates in meters
        /// </summary>
        /// <param name="index">Source id</param>
        /// <param name="type">Object type</param>
        private void FromPolar(ObjectType type, int index = 0)
        {
            if (type == ObjectType.source)
            {
                // Turns a compass-style azimuth (0 up, clockwise positive) into a math angle:
                // azimuth 30 gives 60 degrees, so X = r*cos60 and Y = r*sin60.
                double newAzimuth = (90 - _srcAzi[index]) * Math.PI / 180;
                _srcMX[index] = _srcRadiusM[index] * Math.Cos(newAzimuth);
                _srcMY[index] = _srcRadiusM[index] * Math.Sin(newAzimuth);


                // Snaps tiny values to exactly 0 so that angles such as 0 or 90 degrees give clean
                // coordinates.
                if (_srcMX[index] > -0.001 && _srcMX[index] < 0.001) _srcMX[index] = 0.0d;
                if (_srcMY[index] > -0.001 && _srcMY[index] < 0.001) _srcMY[index] = 0.0d;

                _srcMX[index] = _micMX + _srcMX[index];
                // Subtracted because screen Y grows downwards while the polar Y points up.
                _srcMY[index] = _micMY - _srcMY[index];

                UpdatePixelsFromMeters(index, Coordinate.X, ObjectType.source);
                UpdatePixelsFromMeters(index, Coordinate.Y, ObjectType.source);
            }

            if (type == ObjectType.anchor)
            {
                double newAzimuth = (90 - _anchorAzi) * Math.PI / 180.0d;
                _anchorMX = _anchorRadiusM * Math.Cos(newAzimuth);
                _anchorMY = _anchorRadiusM * Math.Sin(newAzimuth);

                if (_anchorMX > -0.001 && _anchorMX < 0.001) _anchorMX = 0.0d;
                if (_anchorMY > -0.001 && _anchorMY < 0.001) _anchorMY = 0.0d;


                _anchorMX = _micMX + _anchorMX;
                _anchorMY = _micMY - _anchorMY;

                UpdatePixelsFromMeters(index, Coordinate.X, ObjectType.anchor);
                UpdatePixelsFromMeters(index, Coordinate.Y, ObjectType.anchor);
            }
        }

        /// <summary>
        /// The microphone goes first because FromPolar places every source and the anchor relative
        /// to the microphone's metre position.
        /// </summary>
        private void RecalculateAllCoordinates()
        {
            // Calculate pixel coordinates
            UpdatePixelsFromMeters(0, Coordinate.X, ObjectType.mic);
            UpdatePixelsFromMeters(0, Coordinate.Y, ObjectType.mic);
            UpdatePixelsFromMeters(0, Coordinate.Z, ObjectType.mic);

            // Apply changes to each source
            for (int i = 0; i < Constants.MAX_SOURCE_NUM; i++)
            {
                FromPolar(ObjectType.source, i);
                // FromPolar only sets X and Y, so Z pixels need their own update.
                UpdatePixelsFromMeters(i, Coordinate.Z, ObjectType.source);
            }

            UpdatePixelsFromMeters(0, Coordinate.Z, ObjectType.anchor);
            FromPolar(ObjectType.anchor, 0);
        }

        private void RecalculateMicrophonePosition(MeasurementUnit unit)
        {
            if (unit == MeasurementUnit.pixels)
            {
                UpdateMetersFromPixels(0, Coordinate.X, ObjectType.mic);
                UpdateMetersFromPixels(0, Coordinate.Y, ObjectType.mic);
                UpdateMetersFromPixels(0, Coordinate.Z, ObjectType.mic);
            }
            else
            {
                UpdatePixelsFromMeters(0, Coordinate.X, ObjectType.mic);
                UpdatePixelsFromMeters(0, Coordinate.Y, ObjectType.mic);
                UpdatePixelsFromMeters(0, Coordinate.Z, ObjectType.mic);

            }

            // The metres of the sources and the anchor stay fixed, so moving the microphone
            // changes their azimuth and distance instead of dragging them along.
            for (int i = 0; i < Constants.MAX_SOURCE_NUM; i++)
            {
                FromCartesian(ObjectType.source, i);
            }

            FromCartesian(ObjectType.anchor, 0);
        }

        /// <summary>
        /// Call after a source's metre X/Y has been set, so its azimuth and distance follow.
        /// </summary>
        public void SrcWasChanged(int id)
        {
            FromCartesian(ObjectType.source, id);
        }

        public void AnchorWasChanged(int id)
        {
            FromCartesian(ObjectType.anchor, id);
            // The anchor's azimuth is kept non-negative, so it always sits on the right side of
            // the microphone's angle range.
            _anchorAzi = Math.Abs(_anchorAzi);
        }

        public enum Coordinate   { X, Y, Z }
        /// <summary>
        /// angles is never matched by the setters; anything other than meters is handled as pixels
        /// there.
        /// </summary>
        public enum MeasurementUnit { pixels, meters, angles }

        public enum ObjectType { source, mic, anchor }
    }
}
