/*
 * Scores and ranks a set of virtual machines from LmBench benchmark results. getVM builds AmazonVm
 * objects from instance records chosen by run mode and memory size and reads each one's result
 * file. The results then live in the shared virtualMachines list, where Normalize and ApplyWeights
 * rewrite them in place, AddGroupAttributes sums them into totalAttributes, and RankPerformance
 * sorts by that total. All steps mutate the same result objects, so the order and number of calls
 * decide the final scores: totals must be summed after any scaling that should count, and ranking
 * reads totals as last summed. The abstract GeneratePerformanceRanks is left for a subclass to
 * define.
 */
namespace DoCLite.BenchmarkController
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using DoCLite.Models;

    /// <summary>
    /// Abstract base holding the VM list and the scoring steps; only GeneratePerformanceRanks must
    /// be supplied by a derived class.
    /// </summary>
    public abstract class IBenchmark
    {
        /// <summary>
        /// Shared working set for every scoring method; nothing here fills it, so callers must
        /// assign or add VMs (for example the list returned by getVM) before scoring. Every method
        /// iterating it with an AmazonVm loop variable casts each element, so any other
        /// IVirtualMachine type in the list throws InvalidCastException there.
        /// </summary>
        public List<IVirtualMachine> virtualMachines = new List<IVirtualMachine>();

        /// <summary>
		/// This Method applies weights to 
		/// programmatically selected benchmarks
		/// within 3 specified Top Level Groups.
		/// </summary>
		/// <param name="seq">Determines how many Groups will be targeted. (Virtuals haven't any Hardware attribute)</param>
		/// <param name="w1">
		/// Attribute nr.1 from [0,9], it represents the Weight
		/// applied to Process Group. 
		/// </param>
		/// <param name="w2">
		/// Attribute nr.2 from [0,9], it represents the Weight
		/// applied to Local Communication Group.
		/// </param>
		/// <param name="w3">
		/// Attribute nr.3 from [0,9], it represents the Weight
		/// applied to Computation Group.
		/// </param>
        public void ApplyWeights(bool seq, int w1, int w2, int w3)
        {
            // The three groups touch disjoint result fields, so calling computation before local
            // communication has no effect on the outcome; note w3 goes to computation and w2 to
            // local communication. For example, ApplyWeights(seq, 3, 5, 7) scales process fields
            // by -3, computation fields by -7, bandwidth by +5 and latency by -5.
            ApplyIndividualWeight(seq, "process", w1);
            ApplyIndividualWeight(seq, "computation", w3);
            ApplyIndividualWeight(seq, "localcommunication", w2);
        }


        /// <summary>
        /// Multiplies one group's result fields of every VM in place by a signed weight. Because it
        /// rewrites the stored values, calling it twice for a group compounds the factor, and a
        /// weight of zero wipes that group's contribution to later totals. A group string that
        /// matches none of the three names leaves every VM unchanged.
        /// </summary>
        public void ApplyIndividualWeight(bool seq,string group, float val)
        {


            // The foreach casts each list element to AmazonVm, so the list must hold only AmazonVm
            // instances.
            foreach (AmazonVm s in virtualMachines)
            {

                // Exact, case-sensitive match against "process", "computation" and
                // "localcommunication".
                if (group.Equals("process"))
                {
                    // The negated weight means that, once totals are ranked highest first, a
                    // smaller stored value in this group gives a higher score: a normalized 0.5
                    // times -3 is -1.5, which beats 1.0 times -3 at -3.0.
                    float weight = -val;

                    // PROCESS BOLT
                    s.results.NullCall = s.results.NullCall * weight;
                    s.results.NullIO = s.results.NullIO * weight;
                    s.results.Stat = s.results.Stat * weight;
                    s.results.OpenClose = s.results.OpenClose * weight;
                    s.results.SelectTCP = s.results.SelectTCP * weight;
                    s.results.SignalInstall = s.results.SignalInstall * weight;
                    s.results.SignalCatch = s.results.SignalCatch * weight;
                    s.results.ForkProc = s.results.ForkProc * weight;
                    s.results.ExecProc = s.results.ExecProc * weight;
                    s.results.ShellProc = s.results.ShellProc * weight;
                    s.results.process2_0k = s.results.process2_0k * weight;
                    s.results.process2_16k = s.results.process2_16k * weight;
                    s.results.process2_64k = s.results.process2_64k * weight;
                    s.results.process8_16k = s.results.process8_16k * weight;
                    s.results.process8_64k = s.results.process8_64k * weight;
                    s.results.process16_16k = s.results.process16_16k * weight;
                    s.results.process16_64k = s.results.process16_64k * weight;

                    // The cache and memory fields are scaled with the process group and later
                    // summed into the same process total.
                    s.results.L1 = s.results.L1 * weight;
                    s.results.L2 = s.results.L2 * weight;
                    s.results.MainMemory = s.results.MainMemory * weight;
                    s.results.RandomMemory = s.results.RandomMemory * weight;

                    // The three hardware fields are scaled only when seq is false, matching
                    // AddGroupAttributes, which adds them to the total only in that case.
                    if (!seq)
                    {
                        // PROCESS MULTIPLIERS
                        s.results.vm_CpuClockSpeed = s.results.vm_CpuClockSpeed * weight;
                        s.results.vm_Memory = s.results.vm_Memory * weight;
                        s.results.vm_Cores = s.results.vm_Cores * weight;
                    }
                }
                else if (group.Equals("computation"))
                {
                    // OPERATION AVG VALUE
                    float weight = -val;

                    s.results.intBitwise = s.results.intBitwise * weight;
                    s.results.intAddition = s.results.intAddition * weight;
                    s.results.intMultip = s.results.intMultip * weight;
                    s.results.intDiv = s.results.intDiv * weight;
                    s.results.intModulus = s.results.intModulus * weight;
                    s.results.int64Bitwise = s.results.int64Bitwise * weight;
                    s.results.int64Multip = s.results.int64Multip * weight;
                    s.results.int64Div = s.results.int64Div * weight;
                    s.results.int64Modulus = s.results.int64Modulus * weight;
                    s.results.floatMutipli = s.results.floatMutipli * weight;
                    s.results.floatAddition = s.results.floatAddition * weight;
                    s.results.floatDiv = s.results.floatDiv * weight;
                    s.results.doubleAddition = s.results.doubleAddition * weight;
                    s.results.doubledDiv = s.results.doubledDiv * weight;
                    s.results.doubleMultip = s.results.doubleMultip * weight;
                }
                else if (group.Equals("localcommunication"))
                {
                    // Bandwidth fields keep the positive weight, so a larger value raises the
                    // total: 0.8 times 5 adds 4.0.
                    float weight = val;

                    // BANDWIDTH
                    s.results.band_Pipe = s.results.band_Pipe * weight;
                    s.results.band_AF_Unix = s.results.band_AF_Unix * weight;
                    s.results.band_TCP = s.results.band_TCP * weight;
                    s.results.band_FileReRead = s.results.band_FileReRead * weight;
                    s.results.band_MemoryReRead = s.results.band_MemoryReRead * weight;
                    s.results.band_BcopyLibc = s.results.band_BcopyLibc * weight;
                    s.results.band_BcopyHand = s.results.band_BcopyHand * weight;
                    s.results.band_Mem_read = s.results.band_Mem_read * weight;
                    s.results.band_Mem_write = s.results.band_Mem_write * weight;

                    // Latency fields switch to the negated weight, so within this one group
                    // bandwidth raises the score and latency lowers it.
                    weight = -val;

                    // LATENCY
                    s.results.lat_pipe = s.results.lat_pipe * weight;
                    s.results.lat_AF_Unix = s.results.lat_AF_Unix * weight;
                    s.results.lat_UDP = s.results.lat_UDP * weight;
                    s.results.lat_TCP = s.results.lat_TCP * weight;
                    s.results.lat_TCPConnect = s.results.lat_TCPConnect * weight;
                }
            }
        }

        /// <summary>
        /// This Method sums all the Attributes
        /// which are subdivided in 3 Groups:
        /// Process Group (including the Cache
        /// attributes), OperationsAvg Group and
        /// LocalCommunication Group. It finally sets the Total 
        /// amount of the attributes of each 
        /// VM(virtualMachines) into its Fitness Level.
        /// </summary>
        public void AddGroupAttributes(bool seq)
        {
            // Computes one fitness total per VM from its current result values, so the total
            // reflects whatever normalization and weighting have already been applied; the foreach
            // cast again requires AmazonVm elements.
            foreach (AmazonVm vm in virtualMachines)
            {
                // r refers to the VM's own results object, so the sums read the values the earlier
                // steps left there.
                LmBenchResults r = vm.results;

                float processGroupAttrSum = 0;
                float operationsGroupAttrSum = 0;
                float localCommunicationGroupAttrSum = 0;

                // The process sum covers the process fields plus L1, L2, MainMemory and
                // RandomMemory, the same set ApplyIndividualWeight scales under "process".
                processGroupAttrSum = (r.NullCall + r.NullIO + r.Stat + r.OpenClose + r.SelectTCP +
                                 r.SignalInstall +
                                 r.SignalCatch +
                                 r.ForkProc +
                                 r.ExecProc +
                                 r.ShellProc +
                                 r.process2_0k +
                                 r.process2_16k +
                                 r.process2_64k +
                                 r.process8_16k +
                                 r.process8_64k +
                                 r.process16_16k +
                                 r.process16_64k +
                                 r.L1 +
                                 r.L2 +
                                 r.MainMemory +
                                 r.RandomMemory);


                // Hardware fields count only in the non-seq case; when seq is true they are
                // ignored even though Normalize still rescales them.
                if (!seq)
                {
                    float sum_hardware = r.vm_Cores + r.vm_CpuClockSpeed + r.vm_Memory;
                    processGroupAttrSum += sum_hardware;
                }


                // Prints the VM type followed by tab-separated name and value pairs for each
                // group, as a trace of the values being summed; the output does not affect the
                // total.
                Console.WriteLine(vm.vmType);
                Console.WriteLine("NullCall\t" + r.NullCall);
                Console.WriteLine("NullIO\t" + r.NullIO);
                Console.WriteLine("Stat\t" + r.Stat);
                Console.WriteLine("OpenClose\t" + r.OpenClose);
                Console.WriteLine("SelectTCP\t" + r.SelectTCP);
                Console.WriteLine("SignalInstall\t" + r.SignalInstall);
                Console.WriteLine("SignalCatch\t" + r.SignalCatch);
                Console.WriteLine("ForkProc\t" + r.ForkProc);
                Console.WriteLine("ExecProc\t" + r.ExecProc);
                Console.WriteLine("ShellProc\t" + r.ShellProc);
                Console.WriteLine("process2_0k\t" + r.process2_0k);
                Console.WriteLine("process2_16k\t" + r.process2_16k);
                Console.WriteLine("process2_64k\t" + r.process2_64k);
                Console.WriteLine("process8_16k\t" + r.process8_16k);
                Console.WriteLine("process8_64k\t" + r.process8_64k);
                Console.WriteLine("process16_16k\t" + r.process16_16k);
                Console.WriteLine("process16_64k\t" + r.process16_64k);
                Console.WriteLine("L1\t" + r.L1);
                Console.WriteLine("L2\t" + r.L2);
                Console.WriteLine("MainMemory\t" + r.MainMemory);
                Console.WriteLine("RandomMemory\t" + r.RandomMemory);
                // All fifteen operation fields are summed with no further weighting, so only the
                // factor from ApplyIndividualWeight distinguishes this group.
                operationsGroupAttrSum = (r.intBitwise + r.intAddition + r.intMultip +
                                        r.intDiv + r.intModulus + r.int64Bitwise +
                                        r.int64Multip + r.int64Div + r.int64Modulus +
                                        r.floatAddition + r.floatDiv + r.floatMutipli +
                                        r.doubleAddition + r.doubledDiv + r.doubleMultip);

                Console.WriteLine("intBitwise\t" + r.intBitwise);
                Console.WriteLine("intAddition\t" + r.intAddition);
                Console.WriteLine("intMultip\t" + r.intMultip);
                Console.WriteLine("intDiv\t" + r.intDiv);
                Console.WriteLine("intModulus\t" + r.intModulus);
                Console.WriteLine("int64Bitwise\t" + r.int64Bitwise);
                Console.WriteLine("int64Multip\t" + r.int64Multip);
                Console.WriteLine("int64Div\t" + r.int64Div);
                Console.WriteLine("int64Modulus\t" + r.int64Modulus);
                Console.WriteLine("floatAddition\t" + r.floatAddition);
                Console.WriteLine("floatDiv\t" + r.floatDiv);
                Console.WriteLine("floatMutipli\t" + r.floatMutipli);
                Console.WriteLine("doubleAddition\t" + r.doubleAddition);
                Console.WriteLine("doubledDiv\t" + r.doubledDiv);
                Console.WriteLine("doubleMultip\t" + r.doubleMultip);

                // Latency and bandwidth are added together; after weighting, latency terms are
                // negative and bandwidth terms positive, so they partly cancel.
                localCommunicationGroupAttrSum = (r.lat_pipe + r.lat_AF_Unix + r.lat_UDP +
                                                 r.lat_TCP + r.lat_TCPConnect + r.band_Pipe +
                                                 r.band_AF_Unix +
                                                 r.band_TCP + r.band_FileReRead +
                                                 r.band_MemoryReRead + r.band_BcopyLibc +
                                                 r.band_BcopyHand + r.band_Mem_read +
                                                 r.band_Mem_write );
                Console.WriteLine("lat_pipe\t" + r.lat_pipe);
                Console.WriteLine("lat_AF_Unix\t" + r.lat_AF_Unix);
                Console.WriteLine("lat_UDP\t" + r.lat_UDP);
                Console.WriteLine("lat_TCP\t" + r.lat_TCP);
                Console.WriteLine("lat_TCPConnect\t" + r.lat_TCPConnect);

                Console.WriteLine("band_Pipe\t" + r.band_Pipe);
                Console.WriteLine("band_AF_Unix\t" + r.band_AF_Unix);
                Console.WriteLine("band_TCP\t" + r.band_TCP);
                Console.WriteLine("band_FileReRead\t" + r.band_FileReRead);
                Console.WriteLine("band_MemoryReRead\t" + r.band_MemoryReRead);
                Console.WriteLine("band_BcopyLibc\t" + r.band_BcopyLibc);
                Console.WriteLine("band_BcopyHand\t" + r.band_BcopyHand);
                Console.WriteLine("band_Mem_read\t" + r.band_Mem_read);
                Console.WriteLine("band_Mem_write\t" + r.band_Mem_write);

                // Overwrites any earlier total; for group sums of -2.0, -3.5 and 1.2 the stored
                // total is -4.3.
                vm.totalAttributes = processGroupAttrSum + operationsGroupAttrSum + localCommunicationGroupAttrSum;
            }

        }

        /// <summary>
        /// This Method normalizes the values of the Attributes
        /// of the VM(virtualMachines). It does so by dividing
        /// each VM Attribute value with the Best VM Attribute value
        /// e.g. if the attribute value for null call, of the best VM is
        /// 0.4548, then all other VM attribute values are divided by this
        /// value.
        /// </summary>
        public void Normalize()
        {
            // PROCESS
            float max_NullCall = this.virtualMachines.Max(s => s.results.NullCall);
            // Every maximum is taken across all VMs before any division, so each VM is divided by
            // the same per-field value. Max over an empty list throws InvalidOperationException.
            float max_NullIO = this.virtualMachines.Max(s => s.results.NullIO);
            float max_Stat = this.virtualMachines.Max(s => s.results.Stat);
            float max_OpenClose = this.virtualMachines.Max(s => s.results.OpenClose);
            float max_SelectTCP = this.virtualMachines.Max(s => s.results.SelectTCP);
            float max_SignalInstall = this.virtualMachines.Max(s => s.results.SignalInstall);
            float max_SignalCatch = this.virtualMachines.Max(s => s.results.SignalCatch);
            float max_ForkProc = this.virtualMachines.Max(s => s.results.ForkProc);
            float max_ExecProc = this.virtualMachines.Max(s => s.results.ExecProc);
            float max_ShellProc = this.virtualMachines.Max(s => s.results.ShellProc);
            float max_process2_0k = this.virtualMachines.Max(s => s.results.process2_0k);
            float max_process2_16k = this.virtualMachines.Max(s => s.results.process2_16k);
            float max_process2_64k = this.virtualMachines.Max(s => s.results.process2_64k);
            float max_process8_16k = this.virtualMachines.Max(s => s.results.process8_16k);
            float max_process8_64k = this.virtualMachines.Max(s => s.results.process8_64k);
            float max_process16_16k = this.virtualMachines.Max(s => s.results.process16_16k);
            float max_process16_64k = this.virtualMachines.Max(s => s.results.process16_64k);
            float max_L1 = this.virtualMachines.Max(s => s.results.L1);
            float max_L2 = this.virtualMachines.Max(s => s.results.L2);
            float max_MainMemory = this.virtualMachines.Max(s => s.results.MainMemory);
            float max_RandomMemory = this.virtualMachines.Max(s => s.results.RandomMemory);

            // The hardware maxima are computed and applied whether or not seq is set, unlike the
            // weighting and summing steps.
            float max_Memory = this.virtualMachines.Max(s => s.results.vm_Memory);
            float max_Cores = this.virtualMachines.Max(s => s.results.vm_Cores);
            float max_CpuSpeed = this.virtualMachines.Max(s => s.results.vm_CpuClockSpeed);

            //OPERATION
            float max_intBitwise = this.virtualMachines.Max(s => s.results.intBitwise);
            float max_intAddition = this.virtualMachines.Max(s => s.results.intAddition);
            float max_intMultip = this.virtualMachines.Max(s => s.results.intMultip);
            float max_intDiv = this.virtualMachines.Max(s => s.results.intDiv);
            float max_intModulus = this.virtualMachines.Max(s => s.results.intModulus);
            float max_int64Bitwise = this.virtualMachines.Max(s => s.results.int64Bitwise);
            float max_int64Multip = this.virtualMachines.Max(s => s.results.int64Multip);
            float max_int64Div = this.virtualMachines.Max(s => s.results.int64Div);
            float max_int64Modulus = this.virtualMachines.Max(s => s.results.int64Modulus);
            float max_floatMutipli = this.virtualMachines.Max(s => s.results.floatMutipli);
            float max_floatAddition = this.virtualMachines.Max(s => s.results.floatAddition);
            float max_floatDiv = this.virtualMachines.Max(s => s.results.floatDiv);
            float max_doubleAddition = this.virtualMachines.Max(s => s.results.doubleAddition);
            float max_doubledDiv = this.virtualMachines.Max(s => s.results.doubledDiv);
            float max_doubleMultip = this.virtualMachines.Max(s => s.results.doubleMultip);
         
            // LOCAL COMMUNICATION
            float max_lat_pipe = this.virtualMachines.Max(s => s.results.lat_pipe);
            float max_lat_AF_Unix = this.virtualMachines.Max(s => s.results.lat_AF_Unix);
            float max_lat_UDP = this.virtualMachines.Max(s => s.results.lat_UDP);
            float max_lat_TCP = this.virtualMachines.Max(s => s.results.lat_TCP);
            float max_lat_TCPConnect = this.virtualMachines.Max(s => s.results.lat_TCPConnect);
            float max_band_Pipe = this.virtualMachines.Max(s => s.results.band_Pipe);
            float max_band_AF_Unix = this.virtualMachines.Max(s => s.results.band_AF_Unix);
            float max_band_TCP = this.virtualMachines.Max(s => s.results.band_TCP);
            float max_band_FileReRead = this.virtualMachines.Max(s => s.results.band_FileReRead);
            float max_band_MemoryReRead = this.virtualMachines.Max(s => s.results.band_MemoryReRead);
            float max_band_BcopyLibc = this.virtualMachines.Max(s => s.results.band_BcopyLibc);
            float max_band_BcopyHand = this.virtualMachines.Max(s => s.results.band_BcopyHand);
            float max_band_Mem_read = this.virtualMachines.Max(s => s.results.band_Mem_read);
            float max_band_Mem_write = this.virtualMachines.Max(s => s.results.band_Mem_write);


            // After this loop the VM holding a field's maximum has 1.0 there and the others fall
            // below it when values are positive: NullCall values 2 and 4 become 0.5 and 1.0. A
            // zero maximum gives NaN for a zero value or infinity for a nonzero one, and running
            // Normalize after negative weights divides by the largest, possibly negative, value,
            // which can flip signs.
            foreach (AmazonVm s in this.virtualMachines)
            {
                // PROCESS
                s.results.NullCall = s.results.NullCall / max_NullCall;
                s.results.NullIO = s.results.NullIO / max_NullIO;
                s.results.Stat = s.results.Stat / max_Stat;
                s.results.OpenClose = s.results.OpenClose / max_OpenClose;
                s.results.SelectTCP = s.results.SelectTCP / max_SelectTCP;
                s.results.SignalInstall = s.results.SignalInstall / max_SignalInstall;
                s.results.SignalCatch = s.results.SignalCatch / max_SignalCatch;
                s.results.ForkProc = s.results.ForkProc / max_ForkProc;
                s.results.ExecProc = s.results.ExecProc / max_ExecProc;
                s.results.ShellProc = s.results.ShellProc / max_ShellProc;
                s.results.process2_0k = s.results.process2_0k / max_process2_0k;
                s.results.process2_16k = s.results.process2_16k / max_process2_16k;
                s.results.process2_64k = s.results.process2_64k / max_process2_64k;
                s.results.process8_16k = s.results.process8_16k / max_process8_16k;
                s.results.process8_64k = s.results.process8_64k / max_process8_64k;
                s.results.process16_16k = s.results.process16_16k / max_process16_16k;
                s.results.process16_64k = s.results.process16_64k / max_process16_64k;
                s.results.L1 = s.results.L1 / max_L1;
                s.results.L2 = s.results.L2 / max_L2;
                s.results.MainMemory = s.results.MainMemory / max_MainMemory;
                s.results.RandomMemory = s.results.RandomMemory / max_RandomMemory;
                // Hardware fields are normalized along with the process fields, so their later
                // weighting acts on values scaled to the largest VM.
                s.results.vm_Memory = s.results.vm_Memory / max_Memory;
                s.results.vm_CpuClockSpeed = s.results.vm_CpuClockSpeed / max_CpuSpeed;
                s.results.vm_Cores = s.results.vm_Cores / max_Cores;

                // OPERATIONS
                s.results.intBitwise = s.results.intBitwise / max_intBitwise;
                s.results.intAddition = s.results.intAddition / max_intAddition;
                s.results.intMultip = s.results.intMultip / max_intMultip;
                s.results.intDiv = s.results.intDiv / max_intDiv;
                s.results.intModulus = s.results.intModulus / max_intModulus;
                s.results.int64Bitwise = s.results.int64Bitwise / max_int64Bitwise;
                s.results.int64Multip = s.results.int64Multip / max_int64Multip;
                s.results.int64Div = s.results.int64Div / max_int64Div;
                s.results.int64Modulus = s.results.int64Modulus / max_int64Modulus;
                s.results.floatMutipli = s.results.floatMutipli / max_floatMutipli;
                s.results.floatAddition = s.results.floatAddition / max_floatAddition;
                s.results.floatDiv = s.results.floatDiv / max_floatDiv;
                s.results.doubleAddition = s.results.doubleAddition / max_doubleAddition;
                s.results.doubledDiv = s.results.doubledDiv / max_doubledDiv;
                s.results.doubleMultip = s.results.doubleMultip / max_doubleMultip;

                // LOCAL COMMUNICATION
                s.results.lat_pipe = s.results.lat_pipe / max_lat_pipe;
                s.results.lat_AF_Unix = s.results.lat_AF_Unix / max_lat_AF_Unix;
                s.results.lat_UDP = s.results.lat_UDP / max_lat_UDP;
                s.results.lat_TCP = s.results.lat_TCP / max_lat_TCP;
                s.results.lat_TCPConnect = s.results.lat_TCPConnect / max_lat_TCPConnect;
                s.results.band_Pipe = s.results.band_Pipe / max_band_Pipe;
                s.results.band_AF_Unix = s.results.band_AF_Unix / max_band_AF_Unix;
                s.results.band_TCP = s.results.band_TCP / max_band_TCP;
                s.results.band_FileReRead = s.results.band_FileReRead / max_band_FileReRead;
                s.results.band_MemoryReRead = s.results.band_MemoryReRead / max_band_MemoryReRead;
                s.results.band_BcopyLibc = s.results.band_BcopyLibc / max_band_BcopyLibc;
                s.results.band_BcopyHand = s.results.band_BcopyHand / max_band_BcopyHand;
                s.results.band_Mem_read = s.results.band_Mem_read / max_band_Mem_read;
                s.results.band_Mem_write = s.results.band_Mem_write / max_band_Mem_write;
            }
        }

        /// <summary>
        /// This Method Sorts the VMs(virtualMachines) by their respective
        /// Fitness Level, in descending order.
        /// </summary>
        /// <returns>List<IVirtualMachine></returns>
        public List<IVirtualMachine> RankPerformance()
        {
            // Sorts by the totals last written by AddGroupAttributes; it does not recompute them.
            List<IVirtualMachine> vmsRanked;

            // OrderByDescending is stable, so VMs with equal totals keep their list order; ToList
            // builds a new list, leaving virtualMachines in its original order. Totals of -4.3,
            // -1.0 and 2.5 come out as 2.5, -1.0, -4.3.
            vmsRanked = this.virtualMachines.OrderByDescending(vm => vm.totalAttributes).ToList();

            // The returned list holds the same VM objects as virtualMachines, so changes through
            // either list show in both.
            return vmsRanked;
        }

        /// <summary>
        /// This Method Sorts the VMs(virtualMachines) by their respective
        /// Fitness Level, in descending order.
        /// </summary>
        /// <returns>List<IVirtualMachine></returns>
        public abstract List<IVirtualMachine> GeneratePerformanceRanks(bool seq, int w1, int w2, int w3, int w4);

        /// <summary>
        /// This Method Reads each generated file by LmBench and converts 
        /// the values into a LmbenchResults class, and finally coppies
        /// it to their corresponding IVirtualMachine
        /// </summary>
        /// <returns>List<IVirtualMachine></returns>
        public List<IVirtualMachine> getVM(bool light, AmazonEC2Monitor info, bool seq, int memory)
        {
            // Builds and returns a new list; virtualMachines is not touched, so the caller must
            // assign the result where it is needed.
            var vms = new List<IVirtualMachine>();
            var newInstances = new List<NewInstance>();
            var oldInstances = new List<OldInstance>();

            // The memory argument is matched only against 100, 500 and 1000. With light true and
            // any other value no branch matches, both instance lists stay empty and the method
            // returns an empty list.
            if (light && seq && memory == 100)
            {
                newInstances = info.newInstances.Where(s => s.seq100Mb.Equals(true)).ToList();
                oldInstances = info.oldInstances.Where(s => s.seq100Mb.Equals(true)).ToList();
            }
            else if (light && seq && memory == 500)
            {
                newInstances = info.newInstances.Where(s => s.seq500Mb.Equals(true)).ToList();
                oldInstances = info.oldInstances.Where(s => s.seq500Mb.Equals(true)).ToList();
            }
            else if (light && seq && memory == 1000)
            {
                newInstances = info.newInstances.Where(s => s.seq1000Mb.Equals(true)).ToList();
                oldInstances = info.oldInstances.Where(s => s.seq1000Mb.Equals(true)).ToList();
            }
            else if (light && !seq && memory == 100)
            {
                newInstances = info.newInstances.Where(s => s.parr100Mb.Equals(true)).ToList();
                oldInstances = info.oldInstances.Where(s => s.parr100Mb.Equals(true)).ToList();
            }
            else if (light && !seq && memory == 500)
            {
                newInstances = info.newInstances.Where(s => s.parr500Mb.Equals(true)).ToList();
                oldInstances = info.oldInstances.Where(s => s.parr500Mb.Equals(true)).ToList();
            }
            else if (light && !seq && memory == 1000)
            {
                newInstances = info.newInstances.Where(s => s.parr1000Mb.Equals(true)).ToList();
                oldInstances = info.oldInstances.Where(s => s.parr1000Mb.Equals(true)).ToList();
            }
            else if (!light)
            {
                // The heavyweight flag is the only filter here; seq and memory play no part when
                // light is false.
                newInstances = info.newInstances.Where(s => s.heavyweight.Equals(true)).ToList();
                oldInstances = info.oldInstances.Where(s => s.heavyweight.Equals(true)).ToList();
            }

            // New instances are added before old ones, so ties in RankPerformance follow that
            // order if this list is the one ranked.
            foreach (var instance in newInstances)
            {
                // int.Parse and float.Parse throw FormatException on unparsable text, and
                // float.Parse reads the text under the current culture's number format.
                AmazonVm vm = new AmazonVm(instance.InstanceType,
                    int.Parse(instance.vCPU),
                    float.Parse(instance.Memory),
                    float.Parse(instance.ClockSpeed),
                    "");

                // The path choice repeats the filter conditions above, so each instance reads the
                // file for the same flag it was selected by.
                if (light && seq && memory == 100)
                {
                    vm.ReadLmBenchResults(instance.seq100MbPath);
                }
                else if (light && seq && memory == 500)
                {
                    vm.ReadLmBenchResults(instance.seq500MbPath);
                }
                else if (light && seq && memory == 1000)
                {
                    vm.ReadLmBenchResults(instance.seq1000MbPath);
                }

                else if (light && !seq && memory == 100)
                {
                    vm.ReadLmBenchResults(instance.parr100MbPath);
                }
                else if (light && !seq && memory == 500)
                {
                    vm.ReadLmBenchResults(instance.parr500MbPath);
                }
                else if (light && !seq && memory == 1000)
                {
                    vm.ReadLmBenchResults(instance.parr1000MbPath);
                }
                else
                {
                    // Reached only when light is false, because when light is true only a matching
                    // memory branch can fill the instance lists.
                    vm.ReadLmBenchResults(instance.heavyPath);
                }

                vms.Add(vm);
            }

            // Old instances go through the same construction and path choice as new ones and are
            // appended after them.
            foreach (var instance in oldInstances)
            {
                AmazonVm vm = new AmazonVm(instance.InstanceType,
                    int.Parse(instance.vCPU),
                    float.Parse(instance.Memory),
                    float.Parse(instance.ClockSpeed),
                    "");

                if (light && seq && memory == 100)
                {
                    vm.ReadLmBenchResults(instance.seq100MbPath);
                }
                else if (light && seq && memory == 500)
                {
                    vm.ReadLmBenchResults(instance.seq500MbPath);
                }
                else if (light && seq && memory == 1000)
                {
                    vm.ReadLmBenchResults(instance.seq1000MbPath);
                }
                else if (light && !seq && memory == 100)
                {
                    vm.ReadLmBenchResults(instance.parr100MbPath);
                }
                else if (light && !seq && memory == 500)
                {
                    vm.ReadLmBenchResults(instance.parr500MbPath);
                }
                else if (light && !seq && memory == 1000)
                {
                    vm.ReadLmBenchResults(instance.parr1000MbPath);
                }
                else
                {
                    vm.ReadLmBenchResults(instance.heavyPath);
                }

                vms.Add(vm);
            }

            // Each returned VM has already read its result file, so the list is ready to be scored
            // once assigned to virtualMachines.
            return vms;
        }
    }
}
