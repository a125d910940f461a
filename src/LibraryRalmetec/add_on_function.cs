using System;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;

using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.Statistics;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;

namespace LibraryRalmetec
{
    /// <summary>
    /// Stateless helpers apart from degree_plot; an instance can be reused, but each
    /// statistic_computing call with degrees or hubs selected replaces the stored histogram.
    /// </summary>
    class add_on_function
    {
         /// <summary>
         /// Histogram of total degree (in plus out) per node: index k holds how many nodes have
         /// degree k, trimmed after the last nonzero bin. It stays null until statistic_computing
         /// runs with degree_selected or hubs_selected.
         /// </summary>
         double[] degree_plot; 
        public add_on_function()
        {
        }

        //************************** COMPUTA IL MIO SEGNALE SU N PUNTI *************************+
        // vogliamo lavorare su numeri puri X^Nfft
        // Controlla che il segnale ingresso sia minore di Nfft e ci concatena degli zeri
        public double[] Compute_on_Npoints(double[] samples, int Nfft)
        {
            // The result always has exactly Nfft entries: longer inputs are cut to their first
            // Nfft samples, and shorter ones are copied and left zero-padded because a new double
            // array starts at 0. Example: samples {a, b, c} with Nfft 5 gives {a, b, c, 0, 0}; an
            // empty input gives Nfft zeros.
            double[] myNSignal = new double[Nfft];
            if (samples.Length > Nfft)
                for (int i = 0; i < Nfft; i++)
                    myNSignal[i] = samples[i];
            else
                for (int l = 0; l < samples.Length; l++)
                    myNSignal[l] = samples[l];
            return myNSignal;
        }
        /// <summary>
        /// Same cut-or-pad rule for int samples, e.g. {4, 5} with Nfft 3 gives {4, 5, 0}.
        /// </summary>
        public int[] Compute_on_Npoints(int[] samples, int Nfft)
        {
            int[] myNSignal = new int[Nfft];
            if (samples.Length > Nfft)
                for (int i = 0; i < Nfft; i++)
                    myNSignal[i] = samples[i];
            else
                for (int l = 0; l < samples.Length; l++)
                    myNSignal[l] = samples[l];
            return myNSignal;
        }
        //*************************************************************************************************
        public Matrix<Complex> Inverse (Matrix<Complex> matrix)
        {
            // Non-square matrices return null instead of throwing, so callers must check the
            // result.
            if (matrix.RowCount == matrix.ColumnCount)
            {
                // Only an exactly zero determinant takes the LU branch; every other value, however
                // small, goes to the QR branch below.
                if (matrix.Determinant() == 0)
                {
                    MathNet.Numerics.LinearAlgebra.Factorization.LU<Complex> myLU = matrix.LU();
                    return myLU.Inverse();
                }
                else
                {
                    Matrix<Complex> transposed = matrix.Transpose();
                    Matrix<Complex> identity = MathNet.Numerics.LinearAlgebra.Complex.DenseMatrix.CreateIdentity(matrix.ColumnCount);
                    MathNet.Numerics.LinearAlgebra.Factorization.QR<Complex> mypinv = transposed.QR(MathNet.Numerics.LinearAlgebra.Factorization.QRMethod.Thin);
                    return mypinv.Solve(identity).Transpose();
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Builds the Moore-Penrose pseudo-inverse from the SVD: V_r times diag(1/s_1..1/s_r) times
        /// the conjugate transpose of U_r, where r counts singular values above the tolerance. For
        /// an m x n input the result is n x m, e.g. a 3x2 matrix of rank 2 gives (2x2)(2x2)(2x3) =
        /// 2x3.
        /// </summary>
        public Matrix<Complex> PinvPast(Matrix<Complex> matrix)
        {
            // Passing true asks MathNet to compute U and VT as well as the singular values; S
            // holds them largest first, which the tolerance below relies on by reading W[0].
            MathNet.Numerics.LinearAlgebra.Factorization.Svd<Complex> sv = matrix.Svd(true);
            Vector<Complex> W = sv.S;
            // Zero matrix of the input's shape whose diagonal receives the reciprocal singular
            // values; only its diagonal is read later.
            Matrix<Complex> WColMatrix = new MathNet.Numerics.LinearAlgebra.Complex.DenseMatrix(matrix.RowCount, matrix.ColumnCount);
            Matrix<Complex> U = sv.U;
            Matrix<Complex> VT = sv.VT;
            // Singular values at or below max(rows, columns) times the largest one times the double
            // precision are treated as zero when counting the rank r.
            double tol = Math.Max(matrix.RowCount, matrix.ColumnCount) * W[0].Magnitude * MathNet.Numerics.Precision.DoublePrecision;

            int r = 0;

            // Only cells with k == j are written, and j stays below both dimensions, so the loop
            // covers exactly the min(rows, columns) singular values. Singular values equal to 0
            // are skipped and stay 0 instead of producing an infinite reciprocal.
            for (int j = 0; j < matrix.RowCount; j++)
            {
                for (int k = 0; k < matrix.ColumnCount; k++)
                {
                    if (k == j )
                        if(W[j] != 0)
                        WColMatrix.At(j, k, (1/W[j]));
                }
            }

            // r counts singular values above tol; because they are sorted largest first, these are
            // the first r entries.
            for (int k = 0; k < W.Count; k++)
            {
                if (W[k].Magnitude > tol)
                    r++;
            }

            // d holds the reciprocals in singular-value order; its first r entries are copied into
            // S1.
            Vector<Complex> d = WColMatrix.Diagonal();
            // S1 is r x r, so the products below use only the first r right and left singular
            // vectors and drop the directions treated as zero.
            MathNet.Numerics.LinearAlgebra.Complex.DiagonalMatrix S1 = new MathNet.Numerics.LinearAlgebra.Complex.DiagonalMatrix(r, r);
            for (int i = 0; i < r; i++)
            {
                S1[i, i] = d[i];
            }

            // Rank 1 multiplies by a complex scalar instead of a 1x1 diagonal matrix. The U block
            // is RowCount rows tall, as in the general case.
            if (r == 1)
            {
                Complex S = S1[0, 0];
                return VT.SubMatrix(0, r, 0, matrix.ColumnCount).ConjugateTranspose() * U.SubMatrix(0, matrix.RowCount, 0, r).ConjugateTranspose() * S;
            }

            else
            {
                // First r rows of VT, conjugate-transposed, give columns x r; the first r columns
                // of U, conjugate-transposed, give r x rows; with S1 in between the product is
                // columns x rows.
                return VT.SubMatrix(0, r, 0, matrix.ColumnCount).ConjugateTranspose() * S1 * U.SubMatrix(0, matrix.RowCount, 0, r).ConjugateTranspose();
            }
        }

        //*******************************************************************************************************//
        //****************** METODO PER DETERMINARE LA LINEA DI ZERO DISPLAY DI XCORR ***************************//
        public double[] Compute_Max_correlation_peak(int[] idy, string crosscorrfolder, string name, int nchNS, float L, int max_range_to_look_for_correlation, int flag, double bin)
        {
            // bin is rounded to two decimals before being used to turn lag indices into delays,
            // e.g. 0.1049 becomes 0.1.
            bin = Math.Round(bin, 2);
            // Adding 0.5 and truncating rounds a non-negative L to the nearest integer: 50.4 gives
            // 50, 50.5 gives 51. Lag zero then sits at index L of each block.
            L = (float)Math.Truncate(L + 0.5);
            double amp;
            //** VETTORE DELLE NxN ATTIVITA **//
             double[] rc = new double[nchNS * nchNS];
            // Reused buffer for one pair's 2L+1 correlation values; it is overwritten for each
            // pair, so values from one pair never carry into the next.
            double[] Pru = new double[(int)(2 * L + 1)];
            double cc_peak;
            
            int where_is_max_cc = 0;

            // Each outer pass opens one file per row channel and reads the upper triangle of that
            // row, diagonal included; each block fills both the (row, column) and (column, row)
            // cells.
            for (int check_rotta = 0; check_rotta < nchNS; check_rotta++)
            {
                // The file is chosen by the row's entry in idy, so idy needs at least nchNS
                // entries; a missing file makes FileMode.Open throw FileNotFoundException.
                FileStream file_rcrorr = new FileStream(crosscorrfolder + "/r" + name + "_" + idy[check_rotta] + ".txt", FileMode.Open);
                StreamReader rcrorr = new StreamReader(file_rcrorr);

                // Blocks are read strictly in column order from the row itself to nchNS - 1, so
                // the file for row r must hold nchNS - r blocks in that order.
                for (int check_colonna = check_rotta; check_colonna < nchNS; check_colonna++)
                {
                    amp = 0;
                    cc_peak = 0;
                    where_is_max_cc = 0;
                    // Each block starts with one line that is read and discarded before its 2L+1
                    // values.
                    rcrorr.ReadLine();

                    for (int i = 0; i < 2 * L + 1; i++)
                    {
                        // double.Parse uses the current culture, so the decimal separator in the
                        // files must match it; a short file makes ReadLine return null and the
                        // parse throw.
                        Pru[i] = (double.Parse(rcrorr.ReadLine()));
                        amp = amp + Pru[i];

                        // The search window is strict on both sides: with L = 50 and max_range 3
                        // it covers indices 48 to 52, i.e. 2 * max_range - 1 lags around zero.
                        // cc_peak starts at 0, so only positive values can become the peak, and on
                        // ties the first index wins.
                        if (flag == 0)
                            if (i > (int)L - max_range_to_look_for_correlation && i < (int)L + max_range_to_look_for_correlation)
                                if (Pru[i] > cc_peak)
                                    cc_peak = Pru[i];

                        if (flag == 1)
                            if (i > (int)L - max_range_to_look_for_correlation && i < (int)L + max_range_to_look_for_correlation)
                                if (Pru[i] > cc_peak)
                                {
                                    cc_peak = Pru[i];
                                    // where_is_max_cc starts at 0 for each pair, so a pair with
                                    // no value above 0 in the window keeps index 0.
                                    where_is_max_cc = i;
                                }
                        // Flag 1 and flag 2 run the same search; they differ only in how the
                        // result is stored below.
                        if (flag == 2)
                            if (i > (int)L - max_range_to_look_for_correlation && i < (int)L + max_range_to_look_for_correlation)
                                if (Pru[i] > cc_peak)
                                {
                                    cc_peak = Pru[i];
                                    where_is_max_cc = i;
                                } 
                    }
                    // Off-diagonal pairs are filled according to the flag; self-pairs get 0 in
                    // both cells whatever the flag.
                    if (check_rotta != check_colonna)
                    {
                        // Flag 2 stores the delay in both cells: (peak index - L) * bin, e.g.
                        // index 52 with L 50 and bin 0.1 gives 0.2. Only peaks at or right of lag
                        // zero get a delay.
                        if (flag == 2 && where_is_max_cc >= (int)L)
                        {
                            rc[nchNS * check_rotta + check_colonna] = (where_is_max_cc - (int)L) * bin;
                            rc[nchNS * check_colonna + check_rotta] = (where_is_max_cc - (int)L) * bin;
                        }
                        else
                            if (flag == 2 && where_is_max_cc < (int)L)
                        {
                            // A peak left of lag zero, including a pair that kept index 0 because
                            // nothing positive was found, is marked -1 in both cells.
                            rc[nchNS * check_rotta + check_colonna] = -1;
                            rc[nchNS * check_colonna + check_rotta] = -1;
                        }
                        else
                            if (flag == 0)
                            {
                                // find returns the first index in the whole block holding the peak
                                // value, not only within the window. When cc_peak stayed 0 both
                                // cells end up 0 whichever branch runs, because the peak written
                                // is itself 0.
                                if (find(Pru, cc_peak) >= (int)L)
                                {
                                    rc[nchNS * check_rotta + check_colonna] = cc_peak; //Se il picco di correlazione è a destra mi sta dicendo che va da sinistra a destra
                                    rc[nchNS * check_colonna + check_rotta] = 0;
                                }
                                else //altrimenti sta andando da destra a sinistra
                                {
                                    rc[nchNS * check_colonna + check_rotta] = cc_peak;
                                    rc[nchNS * check_rotta + check_colonna] = 0;
                                }
                            }
                         else
                            {
                                // Reached for flag 1 and any flag other than 0 or 2: the peak
                                // value is stored symmetrically.
                                rc[nchNS * check_rotta + check_colonna] = cc_peak;
                                rc[nchNS * check_colonna + check_rotta] = cc_peak;
                            }
                    }
                    else
                    {
                        rc[nchNS * check_rotta + check_colonna] = 0;
                        rc[nchNS * check_colonna + check_rotta] = 0;
                    }
                }
            // The reader is disposed after each row file, before the next row's file is opened.
            rcrorr.Dispose();
            file_rcrorr.Close();
            }
            return rc;
        }
        
        /// <summary>
        /// Writes three numchannels x numchannels tab-separated files into the parent of
        /// crosscorrfolder, each overwritten by FileMode.Create: directed peaks (flag 0), symmetric
        /// peaks (flag 1) and delays (flag 2). File names begin with Method.
        /// </summary>
        public void Connectivity_Matrix(int[] idy, string crosscorrfolder, string name, int nchNS, float L, int numchannels, string Method, int[] nonsilent, int max_range, double bin)
        {
            FileStream CMfile_x = new FileStream(Directory.GetParent(crosscorrfolder) + "\\" + Method + "_CM_Directed.txt", FileMode.Create);
            StreamWriter CMST_x = new StreamWriter(CMfile_x);
            // Each of the three calls reopens and rereads every row file; the streams opened above
            // stay open during the reads.
            double[] rc = Compute_Max_correlation_peak(idy, crosscorrfolder, name, nchNS, L, max_range, 0, bin);

            FileStream CMfile_no_x = new FileStream(Directory.GetParent(crosscorrfolder) + "\\" + Method + "_CM_Symmetric.txt", FileMode.Create);
            StreamWriter CMST_no_x = new StreamWriter(CMfile_no_x);
            double[] rc_ST = Compute_Max_correlation_peak(idy, crosscorrfolder, name, nchNS, L, max_range, 1, bin);

            FileStream file_DM = new FileStream(Directory.GetParent(crosscorrfolder) + "\\" + Method + "Delay_Matrix.txt", FileMode.Create);
            StreamWriter DM = new StreamWriter(file_DM);
            double[] delays = Compute_Max_correlation_peak(idy, crosscorrfolder, name, nchNS, L, max_range, 2, bin);

            // Grid position i is looked up in nonsilent. A channel's position in nonsilent is used
            // as its index into the nchNS x nchNS results, which were filled in idy order, so
            // every find result must stay below nchNS.
            for (int i = 0; i < numchannels; i++)
            {
                if (contains(nonsilent, i))
                {
                    for (int j = 0; j < numchannels; j++)
                    {
                        if (contains(nonsilent, j))
                        {
                            // contains and find are linear scans, so each cell costs a few passes
                            // over nonsilent. Replace turns a decimal comma from the current
                            // culture into a dot.
                            CMST_x.Write(((rc[find(nonsilent, i) * nchNS + find(nonsilent, j)]).ToString() + '\t').Replace(",", "."));
                            CMST_no_x.Write(((rc_ST[find(nonsilent, i) * nchNS + find(nonsilent, j)]).ToString() + '\t').Replace(",", "."));
                            DM.Write(((delays[find(nonsilent, i) * nchNS + find(nonsilent, j)]).ToString() + '\t').Replace(",", "."));

                        }
                        else
                        {
                            // A silent partner gets 0 in both connectivity files and -1 in the
                            // delay file, the same mark used for a peak left of lag zero.
                            CMST_x.Write("0" + '\t');
                            CMST_no_x.Write("0" + '\t');
                            DM.Write("-1" + '\t');
                        }
                    }
                }
                else
                {
                    // A silent row is written as numchannels padding values, so every file keeps a
                    // full square grid.
                    for (int j = 0; j < numchannels; j++)
                    {
                        CMST_x.Write("0" + '\t');
                        CMST_no_x.Write("0" + '\t');
                        DM.Write("-1" + '\t');
                    }
                }
                // Every value, including the last in a row, is followed by a tab before the line
                // break.
                CMST_x.WriteLine();
                CMST_no_x.WriteLine();
                DM.WriteLine();
            }
            CMST_x.Dispose();
            CMfile_x.Close();

            CMST_no_x.Dispose();
            CMfile_no_x.Close();

            DM.Dispose();
            file_DM.Close();
        }

        /// <summary>
        /// Linear search; true on the first equal element, false for an empty array.
        /// </summary>
        public bool contains( int [] vec, int key)
        {
            for (int i = 0; i < vec.Length; i++)
            {
                if (vec[i] == key)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same search for strings, using string equality (ordinal, case-sensitive).
        /// </summary>
        public bool contains(string [] vec, string key)
        {
            for (int i = 0; i < vec.Length; i++)
            {
                if (vec[i] == key)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Index of the first element equal to key, or -1 when absent; with duplicates the earliest
        /// position wins.
        /// </summary>
        public int find(int [] vec, int key)
        {
            for (int i = 0; i < vec.Length; i++)
            {
                if (vec[i] == key)
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// Same first-match search for strings, -1 when absent.
        /// </summary>
        public int find(string[] vec, string key)
        {
            for (int i = 0; i < vec.Length; i++)
            {
                if (vec[i] == key)
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// Exact floating-point equality: a value that differs from key by rounding is not found,
        /// and NaN is never found because NaN differs from itself.
        /// </summary>
        public int find(double[] vec, double key)
        {
            for (int i = 0; i < vec.Length; i++)
            {
                if (vec[i] == key)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Same three files as the overload above, plus a thresholded copy of the directed matrix
        /// written as Method_TCM_n=&lt;n_dev&gt;.txt.
        /// </summary>
        public void Connectivity_Matrix(int[] idy, string crosscorrfolder, string name, int nchNS, float L, int numchannels, string Method, int[] nonsilent, double n_dev, int max_range, double bin)
        {
            FileStream CMfile_x = new FileStream(Directory.GetParent(crosscorrfolder) + "\\" + Method + "_CM_Directed.txt", FileMode.Create);
            StreamWriter CMST_x = new StreamWriter(CMfile_x);
            double[] rc = Compute_Max_correlation_peak(idy, crosscorrfolder, name, nchNS, L, max_range, 0, bin);

            // n_dev goes into the file name through ToString in the current culture, so 1.5 may
            // appear as 1,5.
            FileStream CMfile_no_x = new FileStream(Directory.GetParent(crosscorrfolder) + "\\" + Method + "_TCM_n=" + n_dev.ToString() + ".txt", FileMode.Create);
            StreamWriter CMST_no_x = new StreamWriter(CMfile_no_x);
            double[] rc_ca = new double[rc.Length];
            // The threshold statistics ignore zero cells, so the many absent links do not pull the
            // mean and deviation down.
            double[] rc_NZ = nonzeros(rc);
            // Mean plus n_dev sample standard deviations of the nonzero directed peaks. Example:
            // nonzero values {1, 2, 3} give mean 2 and deviation 1; with n_dev 1 the threshold is
            // 3.
            double thr = rc_NZ.Mean() + (n_dev * rc_NZ.StandardDeviation());
            // rc_ca is a copy, so rc keeps its values for the directed file. Cells strictly below
            // thr become 0 and cells equal to it are kept: in the example above 1 and 2 are
            // cleared and 3 stays.
            for (int i = 0; i < rc.Length; i++)
            {
                rc_ca[i] = rc[i];
                if (rc_ca[i] < thr)
                    rc_ca[i] = 0;
            }

            FileStream CMfile_sy_x = new FileStream(Directory.GetParent(crosscorrfolder) + "\\" + Method + "_CM_Symmetric.txt", FileMode.Create);
            StreamWriter CMST_sy_x = new StreamWriter(CMfile_sy_x);
            double[] rc_ST = Compute_Max_correlation_peak(idy, crosscorrfolder, name, nchNS, L, max_range, 1, bin);

            FileStream file_DM = new FileStream(Directory.GetParent(crosscorrfolder) + "\\" + Method + "Delay_Matrix.txt", FileMode.Create);
            StreamWriter DM = new StreamWriter(file_DM);
            double[] delays = Compute_Max_correlation_peak(idy, crosscorrfolder, name, nchNS, L, max_range, 2, bin);

            for (int i = 0; i < numchannels; i++)
            {
                if (contains(nonsilent, i))
                {
                    for (int j = 0; j < numchannels; j++)
                    {
                        if (contains(nonsilent, j))
                        {
                            CMST_x.Write(((rc[find(nonsilent, i) * nchNS + find(nonsilent, j)]).ToString() + '\t').Replace(",", "."));
                            CMST_no_x.Write(((rc_ca[find(nonsilent, i) * nchNS + find(nonsilent, j)]).ToString() + '\t').Replace(",", "."));
                            CMST_sy_x.Write(((rc_ST[find(nonsilent, i) * nchNS + find(nonsilent, j)]).ToString() + '\t').Replace(",", "."));
                            DM.Write(((delays[find(nonsilent, i) * nchNS + find(nonsilent, j)]).ToString() + '\t').Replace(",", "."));
                        }
                        else
                        {
                            CMST_x.Write("0" + '\t');
                            CMST_no_x.Write("0" + '\t');
                            CMST_sy_x.Write("0" + '\t');
                            DM.Write("-1" + '\t');
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < numchannels; j++)
                    {
                        CMST_x.Write("0" + '\t');
                        CMST_no_x.Write("0" + '\t');
                        CMST_sy_x.Write("0" + '\t');
                        DM.Write("-1" + '\t');
                    }
                }
                CMST_x.WriteLine();
                CMST_no_x.WriteLine();
                CMST_sy_x.WriteLine();
                DM.WriteLine();
            }
                CMST_x.Dispose();
                CMfile_x.Close();

                CMST_no_x.Dispose();
                CMfile_no_x.Close();

                CMST_sy_x.Dispose();
                CMfile_sy_x.Close();

                DM.Dispose();
                file_DM.Close();
             }

        /// <summary>
        /// Same as the overload with Method, but the four file names carry no Method prefix:
        /// CM_Directed.txt, TCM_n=&lt;n_dev&gt;.txt, CM_Symmetric.txt and Delay_Matrix.txt.
        /// </summary>
        public void Connectivity_Matrix(int[] idy, string crosscorrfolder, string name, int nchNS, float L, int numchannels, int[] nonsilent, double n_dev, int max_range, double bin)
        {
            // The parent of crosscorrfolder is taken, so the outputs sit next to the correlation
            // folder, not inside it.
            FileStream CMfile_x = new FileStream(Directory.GetParent(crosscorrfolder) + "\\" + "CM_Directed.txt", FileMode.Create);
            StreamWriter CMST_x = new StreamWriter(CMfile_x);
            double[] rc = Compute_Max_correlation_peak(idy, crosscorrfolder, name, nchNS, L, max_range, 0, bin);

            FileStream CMfile_no_x = new FileStream(Directory.GetParent(crosscorrfolder) + "\\" + "TCM_n=" + n_dev.ToString() + ".txt", FileMode.Create);
            StreamWriter CMST_no_x = new StreamWriter(CMfile_no_x);
            double[] rc_ca = new double[rc.Length];
            double[] rc_NZ = nonzeros(rc);
            // Threshold rule as in the other overload: mean plus n_dev sample standard deviations
            // of the nonzero directed peaks, with cells strictly below it cleared.
            double thr = rc_NZ.Mean() + (n_dev * rc_NZ.StandardDeviation());
            for (int i = 0; i < rc.Length; i++)
            {
                rc_ca[i] = rc[i];
                if (rc_ca[i] < thr)
                    rc_ca[i] = 0;
            }

            FileStream CMfile_sy_x = new FileStream(Directory.GetParent(crosscorrfolder) + "\\" + "CM_Symmetric.txt", FileMode.Create);
            StreamWriter CMST_sy_x = new StreamWriter(CMfile_sy_x);
            double[] rc_ST = Compute_Max_correlation_peak(idy, crosscorrfolder, name, nchNS, L, max_range, 1, bin);

            FileStream file_DM = new FileStream(Directory.GetParent(crosscorrfolder) + "\\" + "Delay_Matrix.txt", FileMode.Create);
            StreamWriter DM = new StreamWriter(file_DM);
            double[] delays = Compute_Max_correlation_peak(idy, crosscorrfolder, name, nchNS, L, max_range, 2, bin);

            for (int i = 0; i < numchannels; i++)
            {
                if (contains(nonsilent, i))
                {
                    for (int j = 0; j < numchannels; j++)
                    {
                        if (contains(nonsilent, j))
                        {
                            CMST_x.Write(((rc[find(nonsilent, i) * nchNS + find(nonsilent, j)]).ToString() + '\t').Replace(",", "."));
                            CMST_no_x.Write(((rc_ca[find(nonsilent, i) * nchNS + find(nonsilent, j)]).ToString() + '\t').Replace(",", "."));
                            CMST_sy_x.Write(((rc_ST[find(nonsilent, i) * nchNS + find(nonsilent, j)]).ToString() + '\t').Replace(",", "."));
                            DM.Write(((delays[find(nonsilent, i) * nchNS + find(nonsilent, j)]).ToString() + '\t').Replace(",", "."));
                        }
                        else
                        {
                            CMST_x.Write("0" + '\t');
                            CMST_no_x.Write("0" + '\t');
                            CMST_sy_x.Write("0" + '\t');
                            DM.Write("-1" + '\t');
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < numchannels; j++)
                    {
                        CMST_x.Write("0" + '\t');
                        CMST_no_x.Write("0" + '\t');
                        CMST_sy_x.Write("0" + '\t');
                        DM.Write("-1" + '\t');
                    }
                }
                CMST_x.WriteLine();
                CMST_no_x.WriteLine();
                CMST_sy_x.WriteLine();
                DM.WriteLine();
            }
            CMST_x.Dispose();
            CMfile_x.Close();

            CMST_no_x.Dispose();
            CMfile_no_x.Close();

            CMST_sy_x.Dispose();
            CMfile_sy_x.Close();

            DM.Dispose();
            file_DM.Close();
        }

        /// <summary>
        /// Two passes: the first counts the nonzero entries to size the result, and the second
        /// copies them in their original order. An all-zero or empty input gives an empty array.
        /// </summary>
        public double[] nonzeros(double[] vec)
        {
            int i = 0;
            for (int k = 0; k < vec.Length; k++)
            {
                if (vec[k] != 0)
                    i++;
            }
            double[] ds = new double[i];
            i = 0;
            for (int k = 0; k < vec.Length; k++)
            {
                if (vec[k] != 0)
                {
                    ds[i] = vec[k];
                    i++;
                }
            }
            return ds;
        }

        /// <summary>
        /// Drops only positive infinity; negative infinity and NaN are kept, in their original
        /// order.
        /// </summary>
        public double[] nonINFINITE(double[] vec)
        {
            int i = 0;
            for (int k = 0; k < vec.Length; k++)
            {
                if (vec[k] != double.PositiveInfinity)
                    i++;
            }
            double[] ds = new double[i];
            i = 0;
            for (int k = 0; k < vec.Length; k++)
            {
                if (vec[k] != double.PositiveInfinity)
                {
                    ds[i] = vec[k];
                    i++;
                }
            }
            return ds;
        }

        /// <summary>
        /// Removes every copy of the largest value, e.g. {1, 3, 3, 2} gives {1, 2}. Enumerable.Max
        /// throws on an empty array.
        /// </summary>
        public double[] nonMAX(double[] vec)
        {
            int i = 0;
            double Max = vec.Max();
            for (int k = 0; k < vec.Length; k++)
            {
                if (vec[k] != Max)
                    i++;
            }
            double[] ds = new double[i];
            i = 0;
            for (int k = 0; k < vec.Length; k++)
            {
                if (vec[k] != Max)
                {
                    ds[i] = vec[k];
                    i++;
                }
            }
            return ds;
        }

        /// <summary>
        /// Keeps all entries except -1, in order; 0 and other negatives stay.
        /// </summary>
        public int[] nonminusone(int[] vec)
        {
            int i = 0;
            for (int k = 0; k < vec.Length; k++)
            {
                if (vec[k] != -1)
                    i++;
            }
            int[] ds = new int[i];
            i = 0;
            for (int k = 0; k < vec.Length; k++)
            {
                if (vec[k] != -1)
                {
                    ds[i] = vec[k];
                    i++;
                }
            }
            return ds;
        }
        /// <summary>
        /// int version of nonzeros, two passes, order preserved.
        /// </summary>
        public int[] nonzeros(int[] vec)
        {
            int i = 0;
            for (int k = 0; k < vec.Length; k++)
            {
                if (vec[k] != 0)
                    i++;
            }
            int[] ds = new int[i];
            i = 0;
            for (int k = 0; k < vec.Length; k++)
            {
                if (vec[k] != 0)
                {
                    ds[i] = vec[k];
                    i++;
                }
            }
            return ds;
        }
        /// <summary>
        /// Drops null characters (code 0) and keeps every other char in order.
        /// </summary>
        public char[] nonzeros(char[] vec)
        {
            int i = 0;
            for (int k = 0; k < vec.Length; k++)
            {
                if (vec[k] != 0)
                    i++;
            }
            char[] ds = new char[i];
            i = 0;
            for (int k = 0; k < vec.Length; k++)
            {
                if (vec[k] != 0)
                {
                    ds[i] = vec[k];
                    i++;
                }
            }
            return ds;
        }
        /// <summary>
        /// The values of a spike file: samples, spikes, the 1-based spike samples and the trailing
        /// 0; Int32s in a .bin file, one per line otherwise.
        /// </summary>
        public int[] read_spike_file(string file)
        {
            // A .bin file is read as consecutive 4-byte integers in the machine's byte order;
            // trailing bytes beyond a multiple of four are ignored.
            if (file.EndsWith(".bin")) {
                byte[] bytes = File.ReadAllBytes(file);
                return Enumerable.Range(0, bytes.Length / 4).Select(i => BitConverter.ToInt32(bytes, 4 * i)).ToArray();
            }
            // Blank or whitespace-only lines are skipped, and each other line must parse as an
            // integer after trimming, or int.Parse throws.
            return File.ReadAllLines(file).Where(l => l.Trim() != "").Select(l => int.Parse(l.Trim())).ToArray();
        }

        /// <summary>The files in ascending order of the electrode number after their last '_'.</summary>
        public string[] files_by_electrode(string[] files, out int[] electrodes)
        {
            // The number is the text after the last '_' with its extension removed, e.g.
            // "ch_12.txt" gives 12; a file without '_' uses its whole name, and a non-numeric
            // suffix throws.
            int[] ids = files.Select(f => int.Parse(Path.GetFileNameWithoutExtension(f.Substring(f.LastIndexOf("_") + 1)))).OrderBy(n => n).ToArray();
            electrodes = ids;
            // Each sorted number is mapped back to a file by matching its text; when two files
            // share a number, both result slots get the first matching file.
            return ids.Select(id => files[electrode_find_file_position(files, id.ToString())]).ToArray();
        }

        /// <summary>
        /// Returns the index of the first file whose text after the last '_', extension removed,
        /// equals key as a string; -1 when none matches.
        /// </summary>
        public int electrode_find_file_position(string[] name_electrodes_file, string key)
        {
            for (int i = 0; i < name_electrodes_file.Length; i++)
            {
                if (Path.GetFileNameWithoutExtension(name_electrodes_file[i].Substring(name_electrodes_file[i].LastIndexOf("_") + 1)) == key)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Turns a 1-based linear index into 0-based subscripts, with the first dimension varying
        /// fastest. Example: size {3, 4} and index 8 give {1, 2}, since 7 = 1 + 2 * 3.
        /// </summary>
        public int[] ind2sub(int[] size, int index)
        {
            int[] ind2sub_to_ret = new int[size.Length];
            int[] lista = new int[size.Length];

            for (int k = 0; k < size.Length; k++)
            {
                // prod is the stride of dimension n - 1 - k: the product of size[0] up to size[n -
                // 2 - k], and 1 (the empty product) when k = n - 1.
                int prod = 1;
                for (int j = k; j < size.Length - 1; j++)
                    prod = size[j - k] * prod;

                // The strides are kept so later passes can subtract what the higher dimensions
                // already account for.
                ind2sub_to_ret[size.Length - k - 1] = prod;

                // The last dimension comes first: its subscript is the 0-based index divided by
                // its stride, using integer division.
                if (k == 0)
                    lista[size.Length - 1 - k] = ((index - 1) / prod);
                else
                {
                    // For lower dimensions, the parts taken by higher subscripts are subtracted
                    // before dividing by this dimension's stride.
                    int tmp = index - 1;
                    for (int i = 0; i < k; i++)
                        tmp -= lista[size.Length - i - 1] * ind2sub_to_ret[size.Length - i - 1];

                    lista[size.Length - 1 - k] = (tmp / prod);
                }
            }
            return lista;
        }
        /// <summary>
        /// Adds the integer part of every nonzero element in the range; each float is truncated
        /// toward zero, so 1.7 adds 1 and -1.7 adds -1. Indices in the range string are 0-based and
        /// both ends are inclusive.
        /// </summary>
        public int sum(float[] data, string extreme)
        {
            int fine;
            // Three range forms. "3:end-2" ends at Length - 2 + 1 exclusive, so with 10 elements
            // it covers 3 to 8. "3:7" covers 3 to 7. "3:end" runs to the last element. A form with
            // "end" is the first kind when text follows its final 'd'.
            if (extreme.Contains("end") == true && extreme.Substring(extreme.LastIndexOf("d")) != "d")
                fine = data.Length - int.Parse(extreme.Substring(extreme.LastIndexOf("-") + 1)) + 1;
            else if (extreme.Contains("end") == false)
                fine = int.Parse(extreme.Substring(extreme.LastIndexOf(":") + 1)) + 1;
            else
                fine = data.Length;

            // The start is the text before the last ':' parsed as an int and used directly as a
            // 0-based index.
            int iniz = int.Parse(extreme.Substring(0, extreme.LastIndexOf(":")));
            int co_somma = 0;
                for (int p = iniz; p < fine; p++)
                {
                    if (data[p] != 0)
                        co_somma = co_somma + (int)(data[p]);
                }
                return co_somma;
        }

        /// <summary>
        /// Counts exact zeros in the range, using the same range rules as sum.
        /// </summary>
        public int zero_sum(float[] data, string extreme)
        {
            int fine;
            if (extreme.Contains("end") == true && extreme.Substring(extreme.LastIndexOf("d")) != "d")
                fine = data.Length - int.Parse(extreme.Substring(extreme.LastIndexOf("-") + 1)) + 1;
            else
                if (extreme.Contains("end") == false)
                    fine = int.Parse(extreme.Substring(extreme.LastIndexOf(":") + 1)) + 1;
                else
                    fine = data.Length;

            int iniz = int.Parse(extreme.Substring(0, extreme.LastIndexOf(":")));
            int co = 0;

                for (int i = iniz; i < fine; i++)
                {
                    if (data[i] == 0)
                        co = co + 1;
                }
                return co;
        }

        /// <summary>
        /// Counts positions where both series are exactly zero. Ranges follow sum's rules, with
        /// "end" taken from the shorter series; an explicit end is used as given.
        /// </summary>
        public int zero_sum_two_vectors( float [] data1, float [] data2, string extreme)
        {
            int fine;
            int time;

            // time is the shorter length, e.g. 8 and 10 give 8, so "0:end" covers indices 0 to 7.
            if (data1.Length > data2.Length)
                time = data2.Length;
            else
                time = data1.Length;

            if (extreme.Contains("end") == true && extreme.Substring(extreme.LastIndexOf("d")) != "d")
                fine = time - int.Parse(extreme.Substring(extreme.LastIndexOf("-") + 1)) + 1;
            else
                if (extreme.Contains("end") == false)
                    fine = int.Parse(extreme.Substring(extreme.LastIndexOf(":") + 1)) + 1;
                else
                    fine = time;

            int iniz = int.Parse(extreme.Substring(0, extreme.LastIndexOf(":")));
            int co = 0;

            for (int i = iniz; i < fine; i++)
            {
                if (data1[i] == 0 && data2[i] == 0)
                    co = co + 1;
            }
            return co;
        }

        /// <summary>
        /// Counts positions where both series are nonzero, with the same range rules as
        /// zero_sum_two_vectors.
        /// </summary>
        public int sum_two_vectors(float[] data1, float[] data2, string extreme)
        {
            int fine;
            int time;

            if (data1.Length > data2.Length)
                time = data2.Length;
            else
                time = data1.Length;

            if (extreme.Contains("end") == true && extreme.Substring(extreme.LastIndexOf("d")) != "d")
                fine = time - int.Parse(extreme.Substring(extreme.LastIndexOf("-") + 1)) + 1;
            else
                if (extreme.Contains("end") == false)
                    fine = int.Parse(extreme.Substring(extreme.LastIndexOf(":") + 1)) + 1;
                else
                    fine = time;

            int iniz = int.Parse(extreme.Substring(0, extreme.LastIndexOf(":")));
            int co = 0;

            for (int i = iniz; i < fine; i++)
            {
                if (data1[i] != 0 && data2[i] != 0)
                    co = co + 1;
            }
            return co;
        }
        
        /// <summary>
        /// Counts positions where the first series is zero and the second nonzero; same range rules
        /// as the other two-series counters.
        /// </summary>
        public int sum_zero_first_one_second_vector(float[] data1, float[] data2, string extreme)
        {
            int fine;
            int time;

            if (data1.Length > data2.Length)
                time = data2.Length;
            else
                time = data1.Length;

            if (extreme.Contains("end") == true && extreme.Substring(extreme.LastIndexOf("d")) != "d")
                fine = time - int.Parse(extreme.Substring(extreme.LastIndexOf("-") + 1)) + 1;
            else
                if (extreme.Contains("end") == false)
                    fine = int.Parse(extreme.Substring(extreme.LastIndexOf(":") + 1)) + 1;
                else
                    fine = time;

            int iniz = int.Parse(extreme.Substring(0, extreme.LastIndexOf(":")));
            int co = 0;

            for (int i = iniz; i < fine; i++)
            {
                if (data1[i] == 0 && data2[i] != 0)
                    co = co + 1;
            }
            return co;
        }

        /// <summary>
        /// Counts positions where the first series is nonzero and the second zero; same range
        /// rules.
        /// </summary>
        public int sum_one_first_zero_second_vector(float[] data1, float[] data2, string extreme)
        {
            int fine;
            int time;

            if (data1.Length > data2.Length)
                time = data2.Length;
            else
                time = data1.Length;

            if (extreme.Contains("end") == true && extreme.Substring(extreme.LastIndexOf("d")) != "d")
                fine = time - int.Parse(extreme.Substring(extreme.LastIndexOf("-") + 1)) + 1;
            else
                if (extreme.Contains("end") == false)
                    fine = int.Parse(extreme.Substring(extreme.LastIndexOf(":") + 1)) + 1;
                else
                    fine = time;

            int iniz = int.Parse(extreme.Substring(0, extreme.LastIndexOf(":")));
            int co = 0;

            for (int i = iniz; i < fine; i++)
            {
                if (data1[i] != 0 && data2[i] == 0)
                    co = co + 1;
            }
            return co;
        }

        /// <summary>
        /// Counts positions where all three series are zero; "end" is taken from the shortest of
        /// the three.
        /// </summary>
        public int sum_zero_first_zero_second_vector_zero_third_vector(float[] data1, float[] data2, float[] data3, string extreme)
        {
            int fine;
            int time=0;

            // The branches pick the smallest of the three lengths: with lengths 5, 7 and 4, data1
            // is shorter than data2, and data3 is shorter still, so time is 4.
            if (data1.Length < data2.Length)
            {
                if (data1.Length > data3.Length)
                    time = data3.Length;
                else
                    time = data1.Length;
            }
            else
            {
                if (data3.Length < data2.Length)
                    time = data3.Length;
                else
                    time = data2.Length;
            }

            if (extreme.Contains("end") == true && extreme.Substring(extreme.LastIndexOf("d")) != "d")
                fine = time - int.Parse(extreme.Substring(extreme.LastIndexOf("-") + 1)) + 1;
            else
                if (extreme.Contains("end") == false)
                    fine = int.Parse(extreme.Substring(extreme.LastIndexOf(":") + 1)) + 1;
                else
                    fine = time;

            int iniz = int.Parse(extreme.Substring(0, extreme.LastIndexOf(":")));
            int co = 0;

            for (int i = iniz; i < fine; i++)
            {
                if (data1[i] == 0 && data2[i] == 0 && data3[i] == 0)
                    co = co + 1;
            }
            return co;
        }

        /// <summary>
        /// Nonzero in the first series and zero in the other two; same three-series range rules.
        /// </summary>
        public int sum_one_first_zero_second_vector_zero_third_vector(float[] data1, float[] data2, float[] data3, string extreme)
        {
            int fine;
            int time = 0;
           
            if (data1.Length < data2.Length)
            {
                if (data1.Length > data3.Length)
                    time = data3.Length;
                else
                    time = data1.Length;
            }
            else
            {
                if (data3.Length < data2.Length)
                    time = data3.Length;
                else
                    time = data2.Length;
            }

            if (extreme.Contains("end") == true && extreme.Substring(extreme.LastIndexOf("d")) != "d")
                fine = time - int.Parse(extreme.Substring(extreme.LastIndexOf("-") + 1)) + 1;
            else
                if (extreme.Contains("end") == false)
                    fine = int.Parse(extreme.Substring(extreme.LastIndexOf(":") + 1)) + 1;
                else
                    fine = time;

            int iniz = int.Parse(extreme.Substring(0, extreme.LastIndexOf(":")));
            int co = 0;

            for (int i = iniz; i < fine; i++)
            {
                if (data1[i] != 0 && data2[i] == 0 && data3[i] == 0)
                   co = co + 1;
            }
            return co;
        }

        /// <summary>
        /// Zero, nonzero and zero across the three series, in that order; same range rules.
        /// </summary>
        public int sum_zero_first_one_second_vector_zero_third_vector(float[] data1, float[] data2, float[] data3, string extreme)
        {
            int fine;
            int time=0;

            if (data1.Length < data2.Length)
            {
                if (data1.Length > data3.Length)
                    time = data3.Length;
                else
                    time = data1.Length;
            }
            else
            {
                if (data3.Length < data2.Length)
                    time = data3.Length;
                else
                    time = data2.Length;
            }

            if (extreme.Contains("end") == true && extreme.Substring(extreme.LastIndexOf("d")) != "d")
                fine = time - int.Parse(extreme.Substring(extreme.LastIndexOf("-") + 1)) + 1;
            else
                if (extreme.Contains("end") == false)
                    fine = int.Parse(extreme.Substring(extreme.LastIndexOf(":") + 1)) + 1;
                else
                    fine = time;

            int iniz = int.Parse(extreme.Substring(0, extreme.LastIndexOf(":")));
            int co = 0;

            for (int i = iniz; i < fine; i++)
            {
                if (data1[i] == 0 && data2[i] != 0 && data3[i] == 0)
                    co = co + 1;
            }
            return co;
        }

        /// <summary>
        /// Zero in the first two series and nonzero in the third; same range rules.
        /// </summary>
        public int sum_zero_first_zero_second_vector_one_third_vector(float[] data1, float[] data2, float[] data3, string extreme)
        {
            int fine;
            int time = 0;

            if (data1.Length < data2.Length)
            {
                if (data1.Length > data3.Length)
                    time = data3.Length;
                else
                    time = data1.Length;
            }
            else
            {
                if (data3.Length < data2.Length)
                    time = data3.Length;
                else
                    time = data2.Length;
            }

            if (extreme.Contains("end") == true && extreme.Substring(extreme.LastIndexOf("d")) != "d")
                fine = time - int.Parse(extreme.Substring(extreme.LastIndexOf("-") + 1)) + 1;
            else
                if (extreme.Contains("end") == false)
                    fine = int.Parse(extreme.Substring(extreme.LastIndexOf(":") + 1)) + 1;
                else
                    fine = time;

            int iniz = int.Parse(extreme.Substring(0, extreme.LastIndexOf(":")));
            int co = 0;

            for (int i = iniz; i < fine; i++)
            {
                if (data1[i] == 0 && data2[i] == 0 && data3[i] != 0)
                    co = co + 1;
            }
            return co;
        }

        /// <summary>
        /// Nonzero in the first two series and zero in the third; same range rules.
        /// </summary>
        public int sum_one_first_one_second_vector_zero_third_vector(float[] data1, float[] data2, float[] data3, string extreme)
        {
            int fine;
            int time=0;

            if (data1.Length < data2.Length)
            {
                if (data1.Length > data3.Length)
                    time = data3.Length;
                else
                    time = data1.Length;
            }
            else
            {
                if (data3.Length < data2.Length)
                    time = data3.Length;
                else
                    time = data2.Length;
            }

            if (extreme.Contains("end") == true && extreme.Substring(extreme.LastIndexOf("d")) != "d")
                fine = time - int.Parse(extreme.Substring(extreme.LastIndexOf("-") + 1)) + 1;
            else
                if (extreme.Contains("end") == false)
                    fine = int.Parse(extreme.Substring(extreme.LastIndexOf(":") + 1)) + 1;
                else
                    fine = time;

            int iniz = int.Parse(extreme.Substring(0, extreme.LastIndexOf(":")));
            int co = 0;

            for (int i = iniz; i < fine; i++)
            {
                if (data1[i] != 0 && data2[i] != 0 && data3[i] == 0)
                    co = co + 1;
            }
            return co;
        }

        /// <summary>
        /// Zero in the first series and nonzero in the other two; same range rules.
        /// </summary>
        public int sum_zero_first_one_second_vector_one_third_vector(float[] data1, float[] data2, float[] data3, string extreme)
        {
            int fine;
            int time=0;

            if (data1.Length < data2.Length)
            {
                if (data1.Length > data3.Length)
                    time = data3.Length;
                else
                    time = data1.Length;
            }
            else
            {
                if (data3.Length < data2.Length)
                    time = data3.Length;
                else
                    time = data2.Length;
            }

            if (extreme.Contains("end") == true && extreme.Substring(extreme.LastIndexOf("d")) != "d")
                fine = time - int.Parse(extreme.Substring(extreme.LastIndexOf("-") + 1)) + 1;
            else
                if (extreme.Contains("end") == false)
                    fine = int.Parse(extreme.Substring(extreme.LastIndexOf(":") + 1)) + 1;
                else
                    fine = time;

            int iniz = int.Parse(extreme.Substring(0, extreme.LastIndexOf(":")));
            int co = 0;

            for (int i = iniz; i < fine; i++)
            {
                if (data1[i] == 0 && data2[i] != 0 && data3[i] != 0)
                    co = co + 1;
            }
            return co;
        }

        /// <summary>
        /// Nonzero, zero and nonzero across the three series; same range rules.
        /// </summary>
        public int sum_one_first_zero_second_vector_one_third_vector( float[] data1, float[] data2, float[] data3, string extreme)
        {
            int fine;
            int time = 0;

            if (data1.Length < data2.Length)
            {
                if (data1.Length > data3.Length)
                    time = data3.Length;
                else
                    time = data1.Length;
            }
            else
            {
                if (data3.Length < data2.Length)
                    time = data3.Length;
                else
                    time = data2.Length;
            }

            if (extreme.Contains("end") == true && extreme.Substring(extreme.LastIndexOf("d")) != "d")
                fine = time - int.Parse(extreme.Substring(extreme.LastIndexOf("-") + 1)) + 1;
            else
                if (extreme.Contains("end") == false)
                    fine = int.Parse(extreme.Substring(extreme.LastIndexOf(":") + 1)) + 1;
                else
                    fine = time;

            int iniz = int.Parse(extreme.Substring(0, extreme.LastIndexOf(":")));
            int co = 0;

            for (int i = iniz; i < fine; i++)
            {
                if (data1[i] != 0 && data2[i] == 0 && data3[i] != 0)
                    co = co + 1;
            }
            return co;
        }

        /// <summary>
        /// Removes the channels whose decimal text appears in nodi_terminali. It zeroes them in the
        /// caller's array, which is changed in place, and then drops the zeros.
        /// </summary>
        internal int[] delete_any_element(int[] non_silent, string[] nodi_terminali)
        {
            bool deleted_first_element = false;
            for (int k = 0; k < non_silent.Length; k++)
            {
                for(int j=0; j<nodi_terminali.Length;j++)
                {
                    if (non_silent[k].ToString() == nodi_terminali[j])
                    {
                        if (k == 0)
                            deleted_first_element= true;
                        // 0 serves as the deletion mark, so channel 0 and any other existing 0
                        // look deleted too; only a 0 in the first slot is handled below.
                        non_silent[k]=0;
                    }
                }
            }
            // Example: {0, 3, 5, 7} with terminals {"5"} becomes {0, 3, 0, 7}. Since the first 0
            // was not deleted, the else branch returns {0, 3, 7}. An empty array throws here.
            if (non_silent[0] != 0 || deleted_first_element==true)
                return nonzeros(non_silent);
            else
            {
                // nonzeros strips the leading channel 0 too, so it is put back in front of the
                // remaining channels.
                int[] jj = nonzeros(non_silent);
                int[] jj1 = new int[jj.Length+1];
                jj1[0] = 0;
                for(int i =0; i<jj.Length;i++)
                {
                    jj1[i+1] = jj[i];
                }
                return jj1;
            }
        }

        /// <summary>
        /// Counts positions where all three series are nonzero; same range rules as the other
        /// three-series counters.
        /// </summary>
        public int sum_one_first_one_second_vector_one_third_vector( float[] data1, float[] data2, float[] data3, string extreme)
        {
            int fine;
            int time=0;

            if (data1.Length < data2.Length)
            {
                if (data1.Length > data3.Length)
                    time = data3.Length;
                else
                    time = data1.Length;
            }
            else
            {
                if (data3.Length < data2.Length)
                    time = data3.Length;
                else
                    time = data2.Length;
            }

            if (extreme.Contains("end") == true && extreme.Substring(extreme.LastIndexOf("d")) != "d")
                fine = time - int.Parse(extreme.Substring(extreme.LastIndexOf("-") + 1)) + 1;
            else
                if (extreme.Contains("end") == false)
                    fine = int.Parse(extreme.Substring(extreme.LastIndexOf(":") + 1)) + 1;
                else
                    fine = time;

            int iniz = int.Parse(extreme.Substring(0, extreme.LastIndexOf(":")));
            int co = 0;

            for (int i = iniz; i < fine; i++)
            {
                if (data1[i] != 0 && data2[i] != 0 && data3[i] != 0)
                    co = co + 1;
            }
            return co;
        }

        /// <summary>
        /// Lists all 2^nr_bits bit patterns in order, one row of nr_bits values per number, most
        /// significant bit first, flattened row by row. Example: nr_bits 2 gives {0,0, 0,1, 1,0,
        /// 1,1}.
        /// </summary>
        public int[] binarize(int nr_bits)
        {
            int num = (int)(Math.Pow(2, nr_bits));
            int[] Y = new int[num * nr_bits];

            System.Collections.BitArray b;
            for (int i = 0; i < num; i++)
            {
                int[] wr;
                // BitArray built from an int holds its 32 bits least significant first.
                b = new System.Collections.BitArray(new int[] { i });
                // Shortening to nr_bits keeps only the low bits of i, which hold all of it because
                // i < 2^nr_bits.
                b.Length = nr_bits;
                wr = b.Cast<bool>().Select(bit => bit ? 1 : 0).ToArray();
                // Reversing puts the most significant bit first, matching the order
                // decimal_converter reads.
                Array.Reverse(wr);
                for (int j = 0; j < nr_bits; j++)
                    Y[i * nr_bits + j] = wr[j];
            }
            return Y;
        }

        /// <summary>
        /// For each time step, forms the word made of the past x_order x values, the past y_order y
        /// values and the current x value, and reads it as a binary number. It then returns the
        /// count of each nonzero code divided by a shared denominator. order_tot must exceed the
        /// largest code, 2^(x_order + y_order + 1) - 1.
        /// </summary>
        public double[] Count_events(int[] x, int[] y, int x_order, int y_order, int bin_minus_delay, int max_order, int order_tot)
        {
            int sum_order = x_order + y_order + 1;

            double[] Prob_Syn_Y_to_X = new double[order_tot];

            int[] aux = new int[sum_order];
            int dec_value = 0;

            // i starts at max_order so every i - j index stays non-negative, which needs max_order
            // at least x_order and y_order. The last element of x is never used as the current
            // value, and y must be as long as x.
            for (int i = max_order; i < x.Length - 1; i++)
            {
                // x history oldest first: aux[0] = x[i - x_order] up to aux[x_order - 1] = x[i -
                // 1].
                for (int j = x_order; j > 0; j--)
                    aux[x_order - j] = x[i - j];
                // y history follows, also oldest first, in aux[x_order] up to aux[x_order +
                // y_order - 1].
                for (int j = y_order; j > 0; j--)
                    aux[-j + x_order + y_order] = y[i - j];

                aux[x_order + y_order] = x[i];

                // Example with both orders 1: aux = {x[i-1], y[i-1], x[i]} = {1, 0, 1} gives code
                // 5.
                dec_value = decimal_converter(aux);
                // The all-zero pattern, code 0, is never counted, so slot 0 stays 0.
                if (dec_value != 0)
                {
                    Prob_Syn_Y_to_X[dec_value]++;
                }
            }
            // Every count is divided by bin_minus_delay - max_order - 1, e.g. 100 bins with
            // max_order 2 divide by 97.
            for (int i = 0; i < order_tot; i++)
            {
                Prob_Syn_Y_to_X[i] = Prob_Syn_Y_to_X[i] / (bin_minus_delay - max_order - 1);
            }
            return Prob_Syn_Y_to_X;
        }

        /// <summary>
        /// Repeats the first two values of P_x as both rows of a 2x2 matrix: x[a, b] = P_x[b].
        /// Entries beyond the second are ignored.
        /// </summary>
        public float[,] repmat_2D_input_1D(float[] P_x)
        {
            float[,] x = new float[2, 2];
            x[0, 0] = P_x[0];
            x[0, 1] = P_x[1];
            x[1, 0] = P_x[0];
            x[1, 1] = P_x[1];
            return x;
        }

        /// <summary>
        /// Reads the array as binary, most significant first, each entry weighted by its own value:
        /// {1, 0, 1} gives 4 + 1 = 5, while a 2 in the first of three places adds 8.
        /// </summary>
        public int decimal_converter(int[] dec)
        {
            int sum_dec = 0;
            for (int i = 0; i < dec.Length; i++)
            {
                if (dec[i] != 0)
                    sum_dec = sum_dec + dec[i] * (int)(Math.Pow(2, dec.Length - i - 1));
            }
            return sum_dec;
        }


        /// <summary>
        /// 2x2x2 array with pr[a, b, c] = P_x[b]: the row-repeated matrix copied into both slices
        /// of the third index.
        /// </summary>
        public float[,,] repmat_3D_input_1D(float[] P_x)
        {
            float[,,] pr = new float[2, 2, 2];
            float[,] matrix = repmat_2D_input_1D(P_x);

            pr[0, 0, 0] = matrix[0, 0];
            pr[0, 1, 0] = matrix[0, 1];
            pr[1, 0, 0] = matrix[1, 0];
            pr[1, 1, 0] = matrix[1, 1];

            pr[0, 0, 1] = matrix[0, 0];
            pr[0, 1, 1] = matrix[0, 1];
            pr[1, 0, 1] = matrix[1, 0];
            pr[1, 1, 1] = matrix[1, 1];

            return pr;
        }

        /// <summary>
        /// Same result as repmat_3D_input_1D: pr[a, b, c] = P_x[b].
        /// </summary>
        public float[,,] repmat_3D_input_2D(float[] P_x)
        {
            float[,,] pr = new float[2, 2, 2];
            float[,] matrix = repmat_2D_input_1D(P_x);

            pr[0, 0, 0] = matrix[0, 0];
            pr[0, 1, 0] = matrix[0, 1];
            pr[1, 0, 0] = matrix[1, 0];
            pr[1, 1, 0] = matrix[1, 1];

            pr[0, 0, 1] = matrix[0, 0];
            pr[0, 1, 1] = matrix[0, 1];
            pr[1, 0, 1] = matrix[1, 0];
            pr[1, 1, 1] = matrix[1, 1];

            return pr;
        }

        /// <summary>
        /// Copies the 2x2 matrix into both slices of the third index: pr[a, b, c] = P_x_y[a, b].
        /// </summary>
        public float[,,] repmat_3D_input_2D(float[,] P_x_y)
        {
            float[,,] pr = new float[2, 2,2];

            pr[0, 0, 0] = P_x_y[0, 0];
            pr[0, 1, 0] = P_x_y[0, 1];
            pr[1, 0, 0] = P_x_y[1, 0];
            pr[1, 1, 0] = P_x_y[1, 1];

            pr[0, 0, 1] = P_x_y[0, 0];
            pr[0, 1, 1] = P_x_y[0, 1];
            pr[1, 0, 1] = P_x_y[1, 0];
            pr[1, 1, 1] = P_x_y[1, 1];

            return pr;
        }
        /// <summary>
        /// Spreads the matrix along the last two indices instead: pr[a, b, c] = P_x_y[b, c], the
        /// same for both values of a.
        /// </summary>
        public float[,,] repmat_2_3D_input_2D(float[,] P_x_y)
        {
            float[,,] pr = new float[2, 2, 2];

            pr[0, 0, 0] = P_x_y[0, 0];
            pr[0, 1, 0] = P_x_y[1, 0];
            pr[1, 0, 0] = P_x_y[0, 0];
            pr[1, 1, 0] = P_x_y[1, 0];

            pr[0, 0, 1] = P_x_y[0, 1];
            pr[0, 1, 1] = P_x_y[1, 1];
            pr[1, 0, 1] = P_x_y[0, 1];
            pr[1, 1, 1] = P_x_y[1, 1];

            return pr;
        }

        /// <summary>
        /// Graph statistics of a weighted channel matrix. Files go into the parent folder of
        /// address, and results are returned in seven slots: 0 mean clustering, 1 mean path length,
        /// 2 directed link count, 3 nodes with any link, 4 mean nonzero clustering, 5 small-world
        /// index, 6 hub fraction. Slots whose option is off stay 0.
        /// </summary>
        public double[] statistic_computing(string address, SparseMatrix TCM, int numchannels, bool cc_selected, bool pl_selected, bool num_neur_elected,
            bool num_link_selected, bool degree_selected, bool sw_index_selected, bool hubs_selected, int num_random)
        {
            double[] to_return = new double[7];

            SparseMatrix TCM_symmetric = new SparseMatrix(numchannels, numchannels);

            SparseMatrix TCM_directed = new SparseMatrix(numchannels, numchannels);

             for (int j1 = 0; j1 < numchannels; j1++)
            {
                for (int j2 = 0; j2 < numchannels; j2++)
                {
                    TCM_symmetric[j2, j1] = TCM[j1, j2] + TCM[j2, j1];
                    // Any nonzero weight, positive or negative, becomes a 1 in the 0/1 directed
                    // adjacency.
                    if (TCM[j1, j2] != 0)
                        TCM_directed[j1, j2] = 1;
                }
            }

            // Every symmetric cell ends as A[j1, j2] + A[j2, j1] of the 0/1 matrix: 2 for a
            // reciprocal pair, 1 for a one-way link, 0 otherwise.
            for (int j1 = 0; j1 < numchannels; j1++)
            {
                for (int j2 = 0; j2 < numchannels; j2++)
                {
                    TCM_symmetric[j2, j1] = TCM_directed[j1, j2] + TCM_directed[j2, j1];
                }
            }

            if (cc_selected == true)
            {
                // K is each node's total degree, with a reciprocal pair counted twice because its
                // symmetric entries are 2.
                Vector<double> K = TCM_symmetric.RowAbsoluteSums();
                Vector<double> cyc3 = TCM_symmetric.Power(3).Diagonal();
                // The diagonal of A squared counts, for each node, the partners linked to it in
                // both directions.
                Vector<double> diag = TCM_directed.Power(2).Diagonal();
                double[] cc = new double[numchannels];
                cyc3 = cyc3.Divide(2);
                // Each iteration writes only K[i] and cc[i], so the parallel loop shares no
                // written cell between nodes.
                Parallel.For(0, numchannels, i =>
                {
                    if (cyc3[i] == 0)
                        K[i] = double.PositiveInfinity;
                    // Clustering coefficient per node: closed 3-cycles (cube diagonal halved) over
                    // K(K-1) minus twice the reciprocal pairs (the 0/1 adjacency squared). A node with
                    // no triangles gets K set to infinity so the ratio is 0 instead of 0/0.
                    cc[i] = cyc3[i] / ((K[i] * (K[i] - 1)) - 2 * diag[i]);
                }
                );
                // The first mean includes nodes whose coefficient is 0.
                to_return[0] = cc.Average();
                // The second mean leaves out nodes whose coefficient is exactly 0 (0 when no node has one).
                to_return[4]=nonzeros(cc).DefaultIfEmpty(0).Average();
            }


            if (degree_selected == true || num_link_selected == true || num_neur_elected == true || hubs_selected==true)
            {
                // In-degree counts incoming links (column sums) and out-degree outgoing links (row
                // sums) of the 0/1 matrix.
                Vector<double> K_in = TCM_directed.ColumnAbsoluteSums();
                Vector<double> K_out = TCM_directed.RowAbsoluteSums();

                if (num_link_selected == true)
                {
                    // The link count is the number of directed links: the sum of the in-degrees.
                    int Sum_k_all = (int)K_in.Sum();
                    to_return[2] = Sum_k_all;
                }

                // K has room for 2 * numchannels values but only the first numchannels are filled;
                // the rest stay 0 and nonzeros drops them, together with nodes of degree 0.
                double[] K = new double[K_in.Count + K_out.Count];


                if (degree_selected == true || hubs_selected==true)
                {
                    // Sizing by the largest in-degree plus the largest out-degree plus one makes
                    // every node's total degree a valid index.
                    degree_plot = new double[(int)(K_in.Max() + K_out.Max() + 1)];

                    FileStream file_degree = new FileStream(Directory.GetParent(address) + "\\Degree" + ".txt", FileMode.Create);
                    StreamWriter file_degree1 = new StreamWriter(file_degree);
                    // The header's own '\n' plus WriteLine leaves an empty line under the header.
                    file_degree1.WriteLine("in_degree" + '\t' + "out_degre" + '\t' + "degree" + '\n');

                    int somma = 0;
                    for (int i = 0; i < K_in.Count; i++)
                    {
                        file_degree1.WriteLine(K_in[i].ToString() + "\t\t" + K_out[i].ToString() + "\t\t" + (K_in[i] + K_out[i]).ToString());
                        // somma is the node's total degree; it counts towards the histogram and is
                        // kept in K for the hub test.
                        somma = (int)(K_in[i] + K_out[i]);
                        degree_plot[somma] = degree_plot[somma] + 1;
                        K[i] = somma;
                    }
                    file_degree1.Close();
                    file_degree.Dispose();

                    // Trims trailing empty bins: {3, 0, 2, 0, 0} gives cut 3 and keeps {3, 0, 2}.
                    int cut=0;
                    for(int kk1=degree_plot.Length-1;kk1>=0;kk1--)
                    {
                        if(degree_plot[kk1]!=0)
                        {
                            cut = kk1+1;
                            break;
                        }
                    }

                    double[] degree_plot1 = new double[cut];
                    for (int k = 0; k < cut; k++)
                    {
                        degree_plot1[k] = degree_plot[k];
                    }
                    degree_plot = degree_plot1;


                    if (hubs_selected == true)
                    {
                        int number_hubs = 0;

                        // A hub has a total degree above the mean plus one sample standard
                        // deviation of the nonzero degrees. Example: degrees {1, 1, 1, 5} have
                        // mean 2 and deviation 2, so only the node with 5 exceeds 4.
                        double thr_hub = nonzeros(K).StandardDeviation();

                        FileStream Hubs_file = new FileStream(Directory.GetParent(address) + "\\Hub" + ".txt", FileMode.Create);
                        StreamWriter Hubs = new StreamWriter(Hubs_file);
                        double average = nonzeros(K).Mean();
                        for (int i = 0; i < K.Length; i++)
                        {
                            if (K[i] > (average + thr_hub))
                            {
                                number_hubs++;
                                Hubs.WriteLine(i.ToString() + "\t" + K[i].ToString());
                            }
                        }
                        Hubs.Close();
                        Hubs_file.Dispose();
                        to_return[6] = number_hubs;
                    }
                }

                // A node counts as active when it has at least one incoming or outgoing link.
                if (num_neur_elected == true || hubs_selected==true)
                {
                    int N_neur = 0;

                    for (int i = 0; i < numchannels; i++)
                    {
                        if (K_in[i] != 0)
                            N_neur++;
                        else
                        {
                            if (K_out[i] != 0)
                                N_neur++;
                        }
                    }
                    to_return[3] = N_neur;
                    // The hub count becomes a fraction of active nodes; with no active node this
                    // is 0/0, giving NaN.
                    if (hubs_selected == true)
                        to_return[6] = to_return[6] / N_neur;
                }
            }

            // Shortest directed path lengths by repeated matrix powers: a cell that first turns
            // nonzero in A^k gets k. Example: links 0→1 and 1→2 give T[0, 2] = 2 from A squared,
            // and A cubed adds nothing, so the loop stops.
            if (pl_selected == true)
            {
                SparseMatrix TCM_dim = new SparseMatrix(numchannels, numchannels);

                // T starts as the 0/1 adjacency, so direct links already hold length 1.
                Double[,] T = TCM_directed.ToArray();

                int flag = 1;
                int flag1 = 0;
                TCM_dim = TCM_directed;
                // flag is the current power, 2 on the first pass. The loop ends after the first
                // power that reaches no new pair, so it also ends on graphs with cycles.
                do
                {
                    flag = flag + 1;
                    // Multiply returns a new matrix, so TCM_directed itself is not changed by the
                    // powers.
                    TCM_dim = (SparseMatrix)TCM_dim.Multiply(TCM_directed);
                    flag1 = 0;
                    for (int jj1 = 0; jj1 < numchannels; jj1++)
                    {
                        for (int jj2 = 0; jj2 < numchannels; jj2++)
                        {
                            if (TCM_dim[jj1, jj2] != 0 && T[jj1, jj2] == 0)
                            {
                                T[jj1, jj2] = flag;
                                if (flag1 != 1)
                                    flag1 = 1;
                            }
                        }
                    }
                } while (flag1 != 0);

                double sum1 = (double)0;
                int sum2 = 0;
                // Path_Length.bin holds numchannels x numchannels doubles, row by row.
                FileStream path_length_file = new FileStream(Directory.GetParent(address) + "\\Path_Length" + ".bin", FileMode.Create);
                BinaryWriter path_length = new BinaryWriter(path_length_file);
                double to_write = (double)0;
                for (int jj1 = 0; jj1 < numchannels; jj1++)
                {
                    for (int jj2 = 0; jj2 < numchannels; jj2++)
                    {
                        to_write = T[jj1, jj2];
                        // Unreachable pairs are written as positive infinity and self-pairs as 0;
                        // only reachable pairs between different nodes enter the mean.
                        if (to_write == 0 && jj1 != jj2)
                        {
                            to_write = double.PositiveInfinity;
                        }
                        else
                            if (jj1 == jj2)
                                to_write = 0;
                            else
                            {
                                sum1 = to_write + sum1;
                                sum2++;
                            }
                        path_length.Write((to_write));
                    }
                }
                path_length.Close();
                path_length_file.Dispose();

                // Mean length over reachable pairs; NaN when no pair is reachable, since sum2 is
                // then 0.
                to_return[1] = sum1 / sum2;
            }

            if (sw_index_selected == true)
            {
                SparseMatrix TCM_random;
                // to_return[2] is filled only when num_link_selected is set. It holds the directed
                // links; the random network sets half as many pairs, each both ways, so that it
                // has as many directed links.
                double L_real = to_return[2];
                // The ratio below uses slots 0 and 1, which are filled only when cc_selected and
                // pl_selected are also set.
                TCM_random = random_net_WattsStrogatz(numchannels, L_real / 2);
                // The random runs write their files in a folder of their own beside the real ones.
                string random_address = Path.Combine(Directory.GetParent(address).ToString(), "random_network", Path.GetFileName(address));
                Directory.CreateDirectory(Directory.GetParent(random_address).ToString());
                double C_ru = (double)0;
                double L_ru = (double)0;
                for (int i = 0; i < num_random; i++)
                {
                    // The nested call asks only for clustering and path length, so it does not
                    // recurse again and leaves degree_plot unchanged. It writes Path_Length.bin in
                    // the random_network folder.
                    double[] result1 = statistic_computing(random_address, TCM_random, numchannels, true, true, false, false, false, false, false, num_random);
                    C_ru += result1[0];
                    L_ru += result1[1];
                }
                to_return[5] = (to_return[0] / C_ru) / (to_return[1] / L_ru);
            }
            return to_return;
        }

        /// <summary>
        /// Sets num_links randomly chosen distinct node pairs to 1 in both directions and leaves
        /// the diagonal empty. Random is seeded from the clock, so repeated calls give different
        /// networks.
        /// </summary>
        public SparseMatrix random_net_WattsStrogatz(int numchannels, double num_links)
        {
            SparseMatrix TCM = new SparseMatrix(numchannels, numchannels);

            // Number of unordered pairs of distinct nodes: 4 channels give (16 - 4) / 2 = 6.
            int sizeconnection = (numchannels * numchannels - numchannels) / 2;
            int[] connection_pos = new int[sizeconnection];
            int kkk = 0;
            Random rand = new Random();

            // Each pair with i > j is stored as the code i * numchannels + j, lower triangle only,
            // so every pair appears once.
            for (int i = 0; i < numchannels; i++)
            {
                for (int j = 0; j < i + 1; j++)
                {
                    if (i != j)
                    {
                        connection_pos[kkk] = i * numchannels + j;
                        kkk++;
                    }
                }
            }
            int i1 = 0;
            int j1 = 0;

            // Pair indices are shuffled by sorting on random keys, and the first num_links are
            // kept (all of them when there are fewer). Each pair is taken at most once, and every
            // kept pair is set in both directions.
            var myRandBytes =  (from x in Enumerable.Range(0, sizeconnection) orderby rand.Next() select x).Take((int)(num_links));
            int[] generator12 = myRandBytes.ToArray<int>();

            int id1 = 0;
            for (int j = 0; j < generator12.Length; j++)
            {
                id1 = generator12[j];
                // Decoding inverts that code: with 4 channels, code 9 gives i1 = 9 / 4 = 2 and j1
                // = 9 - 8 = 1.
                i1 = connection_pos[id1] / numchannels;
                j1 = connection_pos[id1] - i1 * numchannels;
                TCM[i1, j1] = 1;
                TCM[j1, i1] = 1;
            }
            return TCM;
        }

        /// <summary>
        /// Plots the spike times of every channel file in address whose rate reaches mfr, one chart
        /// row per file, and returns the mean and sample standard deviation of the rates. time is
        /// in milliseconds and start_time in seconds; both are converted to sample numbers with fs.
        /// </summary>
        public double[] plot_raster(string address, float mfr, float fs, float time, float start_time, Chart ch, Color c, int ss, string style)
        {
            ch.Series.Clear();
            ch.Series.Add("Spikes");
            int non_silent = 0;
            ch.Series[0].IsVisibleInLegend = false;

             // Row order follows the order Directory.GetFiles returns; chart row order_in + 1
             // belongs to the file at position order_in.
             string[] filePaths = Directory.GetFiles(address);
            time = time / 1000; //Lo metto in secondi per visualizzarlo
            int n_files = filePaths.Length;
            double[] mfr_rate = new double[n_files];

            FileStream file_name = new FileStream(filePaths[0], FileMode.Open);
            StreamReader length_sp = new StreamReader(file_name);
            int length_all_bin = 0;
            // The first line of the first file is read as the recording length in samples;
            // length_bin / fs is the duration in seconds used for every file's rate.
            int length_bin = int.Parse(length_sp.ReadLine());
            length_sp.Dispose();

            // Window bounds in samples, e.g. time 2000 ms, i.e. 2 s, at fs 10000 gives
            // end_time_bin 20000.
            int end_time_bin = (int)Math.Round(time * fs);
            int start_time_bin = (int)Math.Round(start_time * fs);
            file_name.Close();

            SparseMatrix raster = new SparseMatrix(n_files, length_bin);
            string [] Selected = new string[n_files];
            for (int order_in = 0; order_in < n_files; order_in++)
            {
                file_name = new FileStream(filePaths[order_in], FileMode.Open);
                StreamReader c_st = new StreamReader(file_name);

                // The file is read twice: once to count lines for sizing, once to parse them.
                length_all_bin = 0;
                while (c_st.ReadLine() != null)
                    length_all_bin++;
                c_st.Dispose();
                file_name.Close();

                file_name = new FileStream(filePaths[order_in], FileMode.Open);
                StreamReader spikes = new StreamReader(file_name);

                int[] enter_buffer = new int[length_all_bin];

                // All lines but the last are parsed, so the last buffer slot stays 0.
                for (int i = 0; i < length_all_bin - 1; i++)
                {
                    enter_buffer[i] = int.Parse(spikes.ReadLine());
                }
               
                // The rate divides the file's full line count by the duration. Example: 502 lines,
                // length_bin 100000 and fs 10000 give 50.2 per second.
                mfr_rate[order_in] = length_all_bin / (length_bin / fs);
                spikes.Dispose();
                file_name.Close();

                if (mfr_rate[order_in] >= mfr)
                {
                    non_silent++;
                    Selected[order_in] = (order_in).ToString() + '\n';
                    // Index 0 holds the length header, so plotting starts at index 1.
                    int order = 1;
                    // Both bounds are strict, and the loop stops at the first value outside the
                    // window, so only the leading run of values inside it is plotted; this assumes
                    // the times ascend. The trailing 0 ends the loop when start_time_bin is not
                    // negative.
                    while (start_time_bin < enter_buffer[order] && enter_buffer[order] < end_time_bin)
                    {
                        // x is the spike time in seconds; y is the 1-based row of the file.
                        ch.Series[0].Points.AddXY(enter_buffer[order] / fs, order_in + 1);
                        order++;
                        if (order == length_all_bin)
                            break;
                    }
                }
            }

            double[] mean_std = new double[2];
            double[] mfr_rate_non_silent = new double[non_silent];
            int iii = 0;
            for (int i = 0; i < n_files; i++)
            {
                if (mfr_rate[i] > mfr)
                {
                    mfr_rate_non_silent[iii] = mfr_rate[i];
                    iii++;
                }
            }
            // Returned as {mean, standard deviation}; MathNet's StandardDeviation is the sample (n
            // - 1) form.
            mean_std[0] = mfr_rate_non_silent.Mean();
            mean_std[1] = mfr_rate_non_silent.StandardDeviation();

            ch.Series[0].ChartType = SeriesChartType.Point;
            ch.Series[0].Color = c;
            // Any style name other than Circle, Square or Triangle draws Star4 markers.
            if (style == "Circle")
                ch.Series[0].MarkerStyle = MarkerStyle.Circle;
            else
                if (style == "Square")
                    ch.Series[0].MarkerStyle = MarkerStyle.Square;
                else
                    if (style == "Triangle")
                        ch.Series[0].MarkerStyle = MarkerStyle.Triangle;
                    else
                        ch.Series[0].MarkerStyle = MarkerStyle.Star4;

            // ss 1 and 2 give those marker sizes; any other value gives size 3.
            if (ss == 1)
                ch.Series[0].MarkerSize = 1;
            else
                if (ss == 2)
                    ch.Series[0].MarkerSize = 2;
                else
                    ch.Series[0].MarkerSize = 3;


            ch.ChartAreas[0].AxisX.MajorGrid.Enabled = false;
            ch.ChartAreas[0].AxisX.Crossing = 0;
            ch.ChartAreas[0].AxisY.Crossing = 0;
            ch.ChartAreas[0].AxisY.MajorGrid.Enabled = false;

            ch.ChartAreas[0].AxisX.Minimum = 0;
            // The x axis runs from 0 to the window end in seconds, and the y axis up to one row
            // per file.
            ch.ChartAreas[0].AxisX.Maximum = end_time_bin / fs;
            ch.ChartAreas[0].AxisY.Maximum = n_files;
            return mean_std;
        }

        /// <summary>
        /// Returns the histogram from the last statistic_computing call that requested degrees or
        /// hubs, and null before any such call; the array is not copied, so changes by the caller
        /// affect the stored histogram.
        /// </summary>
        internal double[] getDegreeDistibution()
        {
           return degree_plot;
        }
    }
}
