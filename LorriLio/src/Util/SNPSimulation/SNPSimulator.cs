/*
 * Runs a coalescent simulation and then a mutation step to produce an SNPMatrix. Callers set
 * sample and model properties first. Each Generate overload builds a fresh CABasicInfo from the
 * current gamete number, site number, population size, recombination rate and random source. It
 * runs CASimulation with constant demography, keeps the CAResult and CABasicInfo for Detail and
 * BasicInfo, and passes the result to a mutation model. The overloads differ in the recombination
 * model (homogeneous or hotspot) and in the mutation model (CAISMMutation with MutationRate, or
 * CASNPMutation with a frequency cutoff).
 */
using ZALTERO;
using ZALTERO.Collections;
using ZALTERO.Statistics;

namespace LorriLio.Util.SNPSimulation
{
    public class SNPSimulator
    {
        //Call a set of coalescence processes
        #region Basic Properties
        private int gameteNo = 8;
        private int siteNo = 100;
        private double mutationRate = 1e-5;
        private double effectivePopulationSize = 1000;
        private double recombinationRate = 1e-5;
        private double hotspotRecombinationRate = 1e-4;
        public int hotspotNo = 0;

        public int GameteNo
        {
            get{ return gameteNo;}
            // Gamete and site counts reject zero or negative values, while the rates and
            // population size are stored unchecked.
            set
            {
                if(value <= 0) 
                    throw new PGException("SNPSimulator", "GameteNo", "Invalid gamete number - must > 0");

                gameteNo = value;
            }
        }
        public int SiteNo
        {
            get{ return siteNo;}
            set
            {
                if(value <= 0) 
                    throw new PGException("SNPSimulator", "SiteNo", "Invalid site number - must > 0");

                siteNo = value;
            }
        }
        public double MutationRate
        {
            get {return mutationRate;}
            set {mutationRate = value;}
        }
        public double EffectivePopulationSize
        {
            get { return effectivePopulationSize; }
            set { effectivePopulationSize = value; }
        }
        public double RecombinationRate
        {
            get { return recombinationRate; }
            set { recombinationRate = value; }
        }
        public double HotspotRecombinationRate
        {
            get { return hotspotRecombinationRate; }
            set { hotspotRecombinationRate = value; }
        }

        public int HotspotNo
        {
            get { return hotspotNo; }
            set { hotspotNo = value; }
        }

        /// <summary>
        /// The same random source object is passed to every CABasicInfo that Generate builds.
        /// </summary>
        private ICARandom random;
        private CAResult detail;
        private CABasicInfo bi;
        /// <summary>
        /// Detail and BasicInfo are null until a Generate call, and after that they describe only
        /// the most recent run.
        /// </summary>
        public CAResult Detail { get { return detail; } }
        public CABasicInfo BasicInfo { get { return bi; } }
        #endregion

        public SNPSimulator(ICARandom random)
        {
            this.random = random;
        }
       
        /// <summary>
        /// Overload choice follows the argument types: Generate(50) lands here, while
        /// Generate(0.05) takes the frequency-cutoff overload.
        /// </summary>
        public SNPMatrix Generate(int snpNo)
        {
            this.bi = new CABasicInfo(gameteNo, siteNo, effectivePopulationSize, recombinationRate, random); //TMRCA value
            CAConstantDemography con = new CAConstantDemography(bi);
            // Each call repeats this setup, so no state from an earlier coalescence carries over
            // apart from the shared random source object.
            CAHomogenousRecombination hr = new CAHomogenousRecombination(bi); //Recombination equiposible
            CASimulation cs = new CASimulation(bi, hr, con);
            detail = cs.MakeCoalescence(Logger.Empty);

            CAISMMutation mutator = new CAISMMutation(bi, mutationRate, snpNo);

            return mutator.Evolve(detail);
        }

        public SNPMatrix Generate()
        {
            this.bi = new CABasicInfo(gameteNo, siteNo, effectivePopulationSize, recombinationRate, random); //TMRCA value
            CAConstantDemography con = new CAConstantDemography(bi);
            CAHomogenousRecombination hr = new CAHomogenousRecombination(bi); //Recombination equiposible
            CASimulation cs = new CASimulation(bi, hr, con);
            detail = cs.MakeCoalescence(Logger.Empty);

            // Here CAISMMutation gets the mutation rate and no SNP count.
            CAISMMutation mutator = new CAISMMutation(bi, mutationRate);

            return mutator.Evolve(detail);
        }

        public SNPMatrix Generate(double freqCutoff)
        {
            this.bi = new CABasicInfo(gameteNo, siteNo, effectivePopulationSize, recombinationRate, random); //TMRCA value
            CAConstantDemography con = new CAConstantDemography(bi);
            CAHomogenousRecombination hr = new CAHomogenousRecombination(bi); //Recombination equiposible
            CASimulation cs = new CASimulation(bi, hr, con);
            detail = cs.MakeCoalescence(Logger.Empty);

            // The cutoff overloads pass no mutation rate, so MutationRate is not read on this
            // path.
            CASNPMutation mutator = new CASNPMutation(bi, freqCutoff);

            return mutator.Evolve(detail);
        }

        public SNPMatrix Generate(int hotspotNo, double freqCutoff)
        {
            this.bi = new CABasicInfo(gameteNo, siteNo, effectivePopulationSize, recombinationRate, random); //TMRCA value
           CAConstantDemography con = new CAConstantDemography(bi);
            // The hotspotNo argument, not the HotspotNo property, sets FixedHotspotNo. The
            // background rate is set on hr as well as on bi.
            CAHotspotRecombination hr = new CAHotspotRecombination(bi);
            hr.RecombinationRate = recombinationRate;
            hr.HotspotRecombinationRate = hotspotRecombinationRate;
            hr.FixedHotspotNo = hotspotNo;
            CASimulation cs = new CASimulation(bi, hr, con);
            detail = cs.MakeCoalescence(Logger.Empty);

            CASNPMutation mutator = new CASNPMutation(bi, freqCutoff);

            return mutator.Evolve(detail);
        }

        /// <summary>
        /// Generate(2, 50) resolves here, while Generate(2, 0.05) takes the cutoff overload above.
        /// </summary>
        public SNPMatrix Generate(int hotspotNo, int snpNo)
        {
            this.bi = new CABasicInfo(gameteNo, siteNo, effectivePopulationSize, recombinationRate, random); //TMRCA value
            CAConstantDemography con = new CAConstantDemography(bi);
            CAHotspotRecombination hr = new CAHotspotRecombination(bi);
            hr.RecombinationRate = recombinationRate;
            hr.HotspotRecombinationRate = hotspotRecombinationRate;
            hr.FixedHotspotNo = hotspotNo;
            CASimulation cs = new CASimulation(bi, hr, con);
            detail = cs.MakeCoalescence(Logger.Empty);

            CAISMMutation mutator = new CAISMMutation(bi, mutationRate, snpNo);

            return mutator.Evolve(detail);
        }
    }
}
