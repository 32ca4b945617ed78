/*
 * Holds the state of a two-microphone array and recomputes time difference, level difference and
 * image angle for 33 placed sources, plus two fans of test sources used by the graphs. Per-source
 * data lives in parallel lists indexed 0–32, each index with its own left and right Microphone.
 * Index −1 in UpdateMicParam selects a separate graph mic pair with its own heights. Public
 * setters first reposition mics through UpdateMicParam, then recompute results through
 * UpdateSingleSource or UpdateGraph, so a pair must be updated before its results are read. GetSRA
 * reads the 360-source fan to report the recording angle that spans the loudspeakers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MARRS
{
    /// <summary>
    /// Property bag for parameter-change notifications; each property wraps the field of matching
    /// meaning, e.g. Rotation holds micRotation.
    /// </summary>
    public class InternalParamChangedEventArgs : EventArgs
    {
        int srcID;
        double micRotation;
        double sourceAzi;
        double micHeight;
        double sourceHeight;
        double sourceDist;
        double subsAngle;
        double micSpacing;

        public int SrcID { get => srcID; set => srcID = value; }
        public double Rotation { get => micRotation; set => micRotation = value; }
        public double Azi { get => sourceAzi; set => sourceAzi = value; }
        public double MicHeight { get => micHeight; set => micHeight = value; }

        public double SubsAngle { get => subsAngle; set => subsAngle = value; }
        public double SrcDistance { get => sourceDist; set => sourceDist = value; }
        public double SrcHeight { get => sourceHeight; set => sourceHeight = value; }
        public double MicSpacing { get => micSpacing; set => micSpacing = value; }
    }

    /// <summary>
    /// Payload raised by UpdateSetup: the setup behind one source's result, plus Time (ms), Level
    /// (dB) and Position (image angle).
    /// </summary>
    public class InternalResultChangedEventArgs : EventArgs
    {
        int srcID;
        double micRotation;
        double sourceAzi;
        double micHeight;
        double sourceHeight;
        double sourceDist;
        double subsAngle;
        double micSpacing;
        double micToSrcHeight;
        double time;
        double level;
        double position;

        public int SrcID { get => srcID; set => srcID = value; }
        public double MicToSrcHeight { get => micToSrcHeight; set => micToSrcHeight = value; }
        public double Rotation { get => micRotation; set => micRotation = value; }
        public double Azi { get => sourceAzi; set => sourceAzi = value; }
        public double Level { get => level; set => level = value; }
        public double Time { get => time; set => time = value; }
        public double Position { get => position; set => position = value; }
        public double MicHeight { get => micHeight; set => micHeight = value; }

        public double SubsAngle { get => subsAngle; set => subsAngle = value; }
        public double SrcDistance { get => sourceDist; set => sourceDist = value; }
        public double SrcHeight { get => sourceHeight; set => sourceHeight = value; }
        public double MicSpacing { get => micSpacing; set => micSpacing = value; }
    }

    public class BackEnd
    {
        /// <summary>
        /// Per-source results, one slot per index 0–32: time difference in ms, level difference in
        /// dB and image angle in degrees.
        /// </summary>
        private List<double> _ICTD;
        private List<double> _ICLD;
        private List<double> _perceivedAngle;

        //Graphing vars
        private List<double> _ICTDGraph;
        /// <summary>
        /// Results for the graph fan, one entry per degree from −90 to 89.
        /// </summary>
        private List<double> _ICLDGraph;
        private List<double> _perceivedAngleGraph;

        //Source calcs
        private List<double> _srcDist;
        /// <summary>
        /// Placement of each placed source: distance, azimuth in degrees and height. Height enters
        /// only through the mic pair's vertical offset.
        /// </summary>
        private List<double> _srcAngle;
        private List<double> _srcHeight;
        /// <summary>
        /// Scratch source shared by every index and overwritten before each calculation.
        /// </summary>
        private Vector _sourcePos;
        private Source _source;

        /// <summary>
        /// One mic pair per placed source, because each source's height gives its pair a different
        /// vertical offset.
        /// </summary>
        private List<Microphone> _leftMic;
        private List<Microphone> _rightMic;
        private Microphone _leftMicGraph;
        private Microphone _rightMicGraph;

        /// <summary>
        /// Array settings shared by all sources: spacing, mic height, angle between mics, rotation,
        /// both polar patterns and the loudspeaker angle lsTheta.
        /// </summary>
        private MicArrayParameters _internalParameters;

        // Graph vars
        private double sourceHeightGraph;
        /// <summary>
        /// Heights and distance used only for the graph fans and the graph mic pair, independent of
        /// the per-source settings.
        /// </summary>
        private double micHeightGraph;
        private double sourceDistanceGraph;
        private List<Line> _micStandToSourceGraph;
        private List<Vector> _sourcePosGraph;
        private List<Source> _graphSources;

        // SRA Search
        private List<Vector> _sourcePosSRA;
        /// <summary>
        /// Fan of 360 sources from −180 to 179° used by the SRA search, with the image angle for
        /// each.
        /// </summary>
        private List<Source> _sraSources;
        private List<double> _perceivedAngleSRA;

        /// <summary>
        /// Defaults are coincident cardioids (pattern 0.5) 90° apart at 1 m, with loudspeakers at
        /// ±30°.
        /// </summary>
        public BackEnd()
        {
            _internalParameters.micSpacing = 0;
            _internalParameters.micHeight = 1;
            _internalParameters.angleBtwMics = 90;
            _internalParameters.micRotationAngle = 0;
            
            _internalParameters.leftPolarPattern = .5;
            _internalParameters.rightPolarPattern = .5;
            _internalParameters.lsTheta = 30;

            _internalParameters.srcAngle = 90;
            _internalParameters.srcDistance = 3;
            _internalParameters.imageAngle = 30;

            // Lists are pre-sized so indices 0–32 can be assigned directly. Source heights start
            // at 1, matching the default mic height, so the height offset starts at zero.
            _srcDist = Enumerable.Repeat(0.0, 33).ToList();
            _srcAngle = Enumerable.Repeat(0.0, 33).ToList();
            _srcHeight = Enumerable.Repeat(1.0, 33).ToList();
            _ICLD = Enumerable.Repeat(0.0, 33).ToList();
            _ICTD = Enumerable.Repeat(0.0, 33).ToList();
            _perceivedAngle = Enumerable.Repeat(0.0, 33).ToList();

            _ICLDGraph = Enumerable.Repeat(0.0, 180).ToList();
            _ICTDGraph = Enumerable.Repeat(0.0, 180).ToList();
            _perceivedAngleGraph = Enumerable.Repeat(0.0, 180).ToList();
            _micStandToSourceGraph = Enumerable.Repeat(new Line(), 33).ToList();

            _sourcePos = new Vector(0, 0, 0);
            _source = new Source();
            _leftMic = Enumerable.Range(0, 33).Select(n => new Microphone()).ToList();
            _rightMic = Enumerable.Range(0, 33).Select(n => new Microphone()).ToList();
            _leftMicGraph = new Microphone();
            _rightMicGraph = new Microphone();

            _micStandToSourceGraph = Enumerable.Repeat(new Line(), 180).ToList();
            _sourcePosGraph = Enumerable.Repeat(new Vector(), 180).ToList();
            // Repeated entries share one instance, but InitGraphSources gives each slot its own
            // Source before use.
            _graphSources = Enumerable.Repeat(new Source(), 180).ToList();

            _sourcePosSRA = Enumerable.Repeat(new Vector(), 360).ToList();
            _sraSources = Enumerable.Repeat(new Source(), 360).ToList();
            _perceivedAngleSRA = Enumerable.Repeat(0.0, 360).ToList();

            sourceDistanceGraph = 2;
            sourceHeightGraph = 1;
            micHeightGraph = 1;

            InitGraphSources();
        }

        /// <summary>
        /// Builds the same lists from caller-supplied parameters, then positions every mic pair.
        /// </summary>
        public BackEnd(MicArrayParameters param)
        {
            _srcDist = Enumerable.Repeat(0.0, 33).ToList();
            _srcAngle = Enumerable.Repeat(0.0, 33).ToList();
            _srcHeight = Enumerable.Repeat(1.0, 33).ToList();
            _ICLD = Enumerable.Repeat(0.0, 33).ToList();
            _ICTD = Enumerable.Repeat(0.0, 33).ToList();
            _perceivedAngle = Enumerable.Repeat(0.0, 33).ToList();

            _ICLDGraph = Enumerable.Repeat(0.0, 180).ToList();
            _ICTDGraph = Enumerable.Repeat(0.0, 180).ToList();
            _perceivedAngleGraph = Enumerable.Repeat(0.0, 180).ToList();
            _micStandToSourceGraph = Enumerable.Repeat(new Line(), 33).ToList();

            _sourcePos = new Vector(0, 0, 0);
            _source = new Source();
            _sourcePosGraph = Enumerable.Repeat(new Vector(), 180).ToList();
            _leftMic = Enumerable.Range(0, 33).Select(n => new Microphone()).ToList();
            _rightMic = Enumerable.Range(0, 33).Select(n => new Microphone()).ToList();
            _leftMicGraph = new Microphone();
            _rightMicGraph = new Microphone();
            _internalParameters = param;
            _micStandToSourceGraph = Enumerable.Repeat(new Line(), 180).ToList();
            _sourcePosGraph = Enumerable.Repeat(new Vector(), 180).ToList();
            _graphSources = Enumerable.Repeat(new Source(0,0,0), 180).ToList();

            _sourcePosSRA = Enumerable.Repeat(new Vector(), 360).ToList();
            _sraSources = Enumerable.Repeat(new Source(), 360).ToList();
            _perceivedAngleSRA = Enumerable.Repeat(0.0, 360).ToList();

            sourceDistanceGraph = 2;
            sourceHeightGraph = 1;

            // Order matters here. UpdateGraphHeight positions the graph mic pair before
            // UpdateGraphDistance rebuilds the fans and runs UpdateGraph, which reads that pair.
            InitGraphSources();
            UpdateGraphHeight(1);
            UpdateGraphDistance(2);

            // Index −1 is the graph pair and 0–32 the per-source pairs. Per-source results are not
            // computed until updateMicParameters or updateSrcPosition runs.
            for (int i = -1; i < 33; i++)
            {
                UpdateMicParam(i);
            }
        }

        #region internalParamChangedStuff
        // Define a handler delegate for changes in internal parameters 
        public delegate void InternalParamChangedHandler(BackEnd m, InternalParamChangedEventArgs e);
        public delegate void InternalResultChangedHandler(BackEnd m, InternalResultChangedEventArgs e);

        // Define a related event
        public event InternalParamChangedHandler InternalParamChanged;
        public event InternalResultChangedHandler InternalResultChanged;

        // Dedicated member for holding data related to the event
        private InternalParamChangedEventArgs _internalParamChangedEventArgs = new InternalParamChangedEventArgs();
        /// <summary>
        /// One args object is reused for every raise, so its values are overwritten by the next
        /// result.
        /// </summary>
        private InternalResultChangedEventArgs _internalResultChangedEventArgs = new InternalResultChangedEventArgs();
        #endregion       


        #region publicUpdaterMethods
        /// <summary>
        /// Replaces all array settings, then updates each index in order, positioning its mics
        /// before computing its result. The graph fans are recomputed last.
        /// </summary>
        public void updateMicParameters(MicArrayParameters param)
        {
            _internalParameters = param;

            for (int i = -1; i < 33; i++)
            {
                UpdateMicParam(i);
                UpdateSingleSource(i);
            }
            UpdateGraph();
        }

        /// <summary>
        /// Azimuth and distance move only the source. A changed height alters the pair's vertical
        /// offset, so the pair is repositioned before the result. index must be 0–32.
        /// </summary>
        public void updateSrcPosition(int index, double dist, double angle, double height)
        {
            _srcAngle[index] = angle;
            _srcDist[index] = dist;
            if (_srcHeight[index] != height)
            {
                _srcHeight[index] = height;
                UpdateMicParam(index);
            }
            UpdateSingleSource(index);
        }

        /// <summary>
        /// Changes the per-source mic height and reruns the full update. The graph pair keeps its
        /// own height from UpdateGraphHeight.
        /// </summary>
        public void updateMicHeight(double height)
        {
            _internalParameters.micHeight = height;
            updateMicParameters(_internalParameters);
        }
        #endregion

        #region internalParamMethods
        public double GetICTD(int index)
        {
            return _ICTD[index];
        }

        public double GetICLD(int index)
        {
            return _ICLD[index];
        }

        public double GetPercievedAngle(int index)
        {
            return _perceivedAngle[index];
        }

        /// <summary>
        /// Graph getters return magnitudes clamped for plotting: time to 0–2 ms, level to 0–20 dB.
        /// Example: −3.1 ms is returned as 2.
        /// </summary>
        public double GetICTDGraph(int index)
        {
            return Math.Max(0, Math.Min(Math.Abs(_ICTDGraph[index]), 2));
        }

        public double GetICLDGraph(int index)
        {
            return Math.Max(0, Math.Min(Math.Abs(_ICLDGraph[index]), 20));
        }

        public double GetPercievedAngleGraph(int index)
        {
            return _perceivedAngleGraph[index];
        }

        #endregion

        #region privateUpdaterMethods
        /// <summary>
        /// Single-source update that positions the pair and the source together and raises
        /// InternalResultChanged. It computes the image angle with
        /// DesignerScenarios.calcReproductionAngle rather than calcImageAngle.
        /// </summary>
        private void UpdateSetup(int index)
        {
            _sourcePos = GeometricFunctions.anglesToVector(GeometricFunctions.degToRad(_srcAngle[index]), GeometricFunctions.degToRad(0));
            _sourcePos.Multiply(_srcDist[index]);
            _source.setPosition(_sourcePos);

            // Mic axes point at minus and plus half the angle between mics in azimuth, then both
            // are rotated about x by the mic rotation. Example: 90° between mics gives −45° and
            // +45°.
            Vector left = GeometricFunctions.anglesToVector(GeometricFunctions.degToRad(-_internalParameters.angleBtwMics / 2), 0);
            Vector right = GeometricFunctions.anglesToVector(GeometricFunctions.degToRad(_internalParameters.angleBtwMics / 2), 0);

            left = GeometricFunctions.rotateXnew(left, GeometricFunctions.degToRad(_internalParameters.micRotationAngle));
            right = GeometricFunctions.rotateXnew(right, GeometricFunctions.degToRad(_internalParameters.micRotationAngle));

            // Height is applied to the mics rather than the source: the mics sit at micHeight −
            // sourceHeight in y, while the source is built with zero elevation.
            double diff = _internalParameters.micHeight - _srcHeight[index];

            _leftMic[index].Update(new Vector(-_internalParameters.micSpacing / 2, diff, 0), left, _internalParameters.leftPolarPattern);
            _rightMic[index].Update(new Vector(_internalParameters.micSpacing / 2, diff, 0), right, _internalParameters.rightPolarPattern);


            _ICTD[index] = AudioMath.calcTimeDifference(_source, _leftMic[index], _rightMic[index]);
            _ICLD[index] = AudioMath.calcLevelDifference(_source, _leftMic[index], _rightMic[index]);
            _perceivedAngle[index] = DesignerScenarios.calcReproductionAngle(_source, _srcAngle[index], _leftMic[index], _rightMic[index], _internalParameters.lsTheta);

            _internalResultChangedEventArgs.Rotation = _internalParameters.micRotationAngle;
            _internalResultChangedEventArgs.MicHeight = _internalParameters.micHeight;
            _internalResultChangedEventArgs.SrcID = index;
            _internalResultChangedEventArgs.SrcDistance = _srcDist[index];
            _internalResultChangedEventArgs.SrcHeight = _srcHeight[index];
            _internalResultChangedEventArgs.MicSpacing = _internalParameters.micSpacing;
            _internalResultChangedEventArgs.SubsAngle = _internalParameters.angleBtwMics;
            _internalResultChangedEventArgs.Azi = _srcAngle[index];
            _internalResultChangedEventArgs.MicToSrcHeight = diff;
            _internalResultChangedEventArgs.Time = _ICTD[index];
            _internalResultChangedEventArgs.Level = _ICLD[index];
            _internalResultChangedEventArgs.Position = _perceivedAngle[index];
            InternalResultChanged?.Invoke(this, _internalResultChangedEventArgs);
        }

        /// <summary>
        /// Places a graph source at every degree on a circle of radius sourceDistanceGraph. The
        /// first fan has 180 sources from −90° to 89°, the second 360 from −180° to 179°, so index
        /// i is angle i − 90 or i − 180.
        /// </summary>
        private void InitGraphSources()
        {
            int count = -90;
            for (int i = 0; i < 180; i++)
            {
                _sourcePosGraph[i] = GeometricFunctions.anglesToVector(GeometricFunctions.degToRad(count), GeometricFunctions.degToRad(0));
                _sourcePosGraph[i].Multiply(sourceDistanceGraph);
                _graphSources[i] = new Source(_sourcePosGraph[i]);
                count += 1;
            }

            count = -180;
            for (int i = 0; i < 360; i++)
            {
                _sourcePosSRA[i] = GeometricFunctions.anglesToVector(GeometricFunctions.degToRad(count), GeometricFunctions.degToRad(0));
                _sourcePosSRA[i].Multiply(sourceDistanceGraph);
                _sraSources[i] = new Source(_sourcePosSRA[i]);
                count += 1;
            }
        }

        /// <summary>
        /// Negative distances are ignored; otherwise both fans are rebuilt and all graph results
        /// recomputed.
        /// </summary>
        public void UpdateGraphDistance(double newDistance)
        {
            if (newDistance >= 0)
            {
                sourceDistanceGraph = newDistance;
                InitGraphSources();
                UpdateGraph();
            }
        }

        /// <summary>
        /// Repositions only the graph mic pair; graph results change on the next UpdateGraph.
        /// </summary>
        public void UpdateGraphHeight(double height)
        {
            micHeightGraph = height;
            UpdateMicParam(-1);
        }

        public void UpdateGraphSrcHeight(double height)
        {
            sourceHeightGraph = height;
            UpdateMicParam(-1);
        }

        /// <summary>
        /// Sets position and axes for one pair without computing results; −1 selects the graph pair
        /// with its own heights.
        /// </summary>
        private void UpdateMicParam(int index)
        {
            Vector left = GeometricFunctions.anglesToVector(GeometricFunctions.degToRad(-_internalParameters.angleBtwMics / 2), 0);
            Vector right = GeometricFunctions.anglesToVector(GeometricFunctions.degToRad(_internalParameters.angleBtwMics / 2), 0);

            left = GeometricFunctions.rotateXnew(left, GeometricFunctions.degToRad(_internalParameters.micRotationAngle));
            right = GeometricFunctions.rotateXnew(right, GeometricFunctions.degToRad(_internalParameters.micRotationAngle));

            if (index == -1)
            {
                double heightDiff = micHeightGraph - sourceHeightGraph;
                _leftMicGraph.Update(new Vector(-_internalParameters.micSpacing / 2, heightDiff, 0), left, _internalParameters.leftPolarPattern);
                _rightMicGraph.Update(new Vector(_internalParameters.micSpacing / 2, heightDiff, 0), right, _internalParameters.rightPolarPattern);
            }
            else
            {
                double heightDiff = _internalParameters.micHeight - _srcHeight[index];
                _leftMic[index].Update(new Vector(-_internalParameters.micSpacing / 2, heightDiff, 0), left, _internalParameters.leftPolarPattern);
                _rightMic[index].Update(new Vector(_internalParameters.micSpacing / 2, heightDiff, 0), right, _internalParameters.rightPolarPattern);
            }
        }

        /// <summary>
        /// The source angle passed to calcImageAngle only chooses the sign when the level
        /// difference is zero.
        /// </summary>
        public void UpdateGraph()
        {
            int count = -90;
            for (int i = 0; i < 180; i++)
            {
                _ICTDGraph[i] = AudioMath.calcTimeDifference(_graphSources[i], _leftMicGraph, _rightMicGraph);
                _ICLDGraph[i] = AudioMath.calcLevelDifference(_graphSources[i], _leftMicGraph, _rightMicGraph);
                _perceivedAngleGraph[i] = AudioMath.calcImageAngle(count, _ICTDGraph[i], _ICLDGraph[i], _internalParameters.lsTheta);
                count += 1;
            }

            count = -180;
            for (int i = 0; i < 360; i++)
            {
                // For the SRA fan only the image angles are kept; the time and level differences
                // are not stored.
                double ictd = AudioMath.calcTimeDifference(_sraSources[i], _leftMicGraph, _rightMicGraph);
                double icld = AudioMath.calcLevelDifference(_sraSources[i], _leftMicGraph, _rightMicGraph);
                _perceivedAngleSRA[i] = AudioMath.calcImageAngle(count, ictd, icld, _internalParameters.lsTheta);
                count += 1;
            }
        }

        /// <summary>
        /// Walks from 0° (index 180) toward −180° until the image reaches the loudspeaker angle,
        /// then doubles that span. Example: first reaching lsTheta at index 150 (−30°) gives "60
        /// °". Never reaching it gives "N/A".
        /// </summary>
        public string GetSRA()
        {
            int i = 180;
            while(Math.Abs(_perceivedAngleSRA[i]) < _internalParameters.lsTheta && i > 0)
            {
                i--;
            }
            if (i == 0 && Math.Abs(_perceivedAngleSRA[i]) < _internalParameters.lsTheta)
            {
                return "N/A";
            }
            return ((180 - i) * 2).ToString() + " °";
        }

        /// <summary>
        /// Recomputes one placed source from its stored azimuth and distance, using its current mic
        /// pair. Index −1 is skipped because the graph pair has no single source.
        /// </summary>
        private void UpdateSingleSource(int index)
        {
            if(index >= 0)
            {
                _sourcePos = GeometricFunctions.anglesToVector(GeometricFunctions.degToRad(_srcAngle[index]), GeometricFunctions.degToRad(0));
                _sourcePos.Multiply(_srcDist[index]);
                _source.setPosition(_sourcePos);
                _ICTD[index] = AudioMath.calcTimeDifference(_source, _leftMic[index], _rightMic[index]);
                _ICLD[index] = AudioMath.calcLevelDifference(_source, _leftMic[index], _rightMic[index]);
                _perceivedAngle[index] = AudioMath.calcImageAngle(_srcAngle[index], _ICTD[index], _ICLD[index], _internalParameters.lsTheta);
            }
        }
        #endregion
    }
}
