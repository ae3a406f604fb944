/*
 * Loads a whole INI-style file into memory, edits it there and writes it back. The constructor
 * parses the file line by line into one Hashtable keyed by a section-and-key pair. Section names,
 * key names and loaded values are all stored uppercased, so lookups ignore case. The read and edit
 * methods uppercase their arguments the same way, and Salva rebuilds the file text from the table.
 */
using System;
using System.IO;
using System.Collections;

namespace 꺢{

	public class ArquivoIni{

		/// <summary>
		/// Used as the Hashtable key; value-type equality compares both strings, so two separately
		/// built keys with the same section and key find the same entry.
		/// </summary>
		private struct Chave{
			public string secao;
			public string chave;
		}
		private string isArquivo;
		private Hashtable ihtChaves = new Hashtable();

		public ArquivoIni(string isArq){
			TextReader hSR = null;
			string s = null, asMaiuscSecao = null;
			string[] asaTok = null;
			isArquivo = isArq;
			if (File.Exists(isArq)){
				try{
					hSR = new StreamReader(isArq);
					// The first line is uppercased here; a file with no lines gives null and the
					// loop is skipped.
					s = hSR.ReadLine()?.ToUpper();
					while (s != null){
						s = s.Trim();
						if (s != a.m.껫()){
							/*Hah indicacao de nome de secao e marca-a como sendo seu nome*/
							if (s.StartsWith(a.m.껙껧()) && s.EndsWith(a.m.껙껪()))
								asMaiuscSecao = s.Substring(1, s.Length - 2);
							else{
								// Splits at the first '=' only, so "HOST=A=B" gives key "HOST" and
								// value "A=B"; a line with no '=' is kept as a key with a null
								// value.
								asaTok = s.Split(new Char[]{(Char)61}, 2);
								Chave key;
								// Keys that appear before any section header go into the section
								// returned by a.m.껙껑().
								if (asMaiuscSecao == null)
									asMaiuscSecao = a.m.껙껑();
								key.secao = asMaiuscSecao.ToUpper();
								key.chave = asaTok[0].ToUpper();
								string value = null;
								if (asaTok.Length > 1)
									value = asaTok[1].ToUpper();
								// Hashtable.Add throws on an existing key, so a key repeated
								// within one section makes the constructor fail.
								ihtChaves.Add(key, value);									/*Adiciona a chave no hashtable*/
							}
						}
						s = hSR.ReadLine();
					}
				}catch{
					// The error is rethrown unchanged; the finally block still closes the reader.
					throw;
				}finally{
					if (hSR != null)
						hSR.Close();
				}
			}else
				throw new FileNotFoundException(a.m.껙꺰() + isArq);
		}

		/// <summary>
		/// Returns null when the section or key is absent, because the Hashtable indexer yields
		/// null for a missing key.
		/// </summary>
		public string LeValor(string isSecao, string isChave){
			Chave key;
			key.secao = isSecao.ToUpper();
			key.chave = isChave.ToUpper();
			return (string)ihtChaves[key];
		}
		/// <summary>
		/// Keys come back in Hashtable enumeration order, not in file order.
		/// </summary>
		public string[] LeChaves(string isSecao){
			ArrayList al = new ArrayList();
			foreach (Chave key in ihtChaves.Keys)
				if (key.secao == isSecao.ToUpper())
					al.Add(key.chave);
			return (string[])al.ToArray(typeof(string));
		}
		/// <summary>
		/// Removes any existing entry first, because Add alone would throw when the key is already
		/// present; this makes the method an insert-or-replace.
		/// </summary>
		public void GravaValor(string isSecao, string isChave, string isValor){
			Chave key;
			key.secao = isSecao.ToUpper();
			key.chave = isChave.ToUpper();
			if (ihtChaves.ContainsKey(key))
				ihtChaves.Remove(key);
			ihtChaves.Add(key, isValor);
		}
		/// <summary>
		/// Keeps the key but with a null value, which Salva writes as the bare key without a value
		/// part.
		/// </summary>
		public void LimpaValor(string isSecao, string isChave){GravaValor(isSecao, isChave, (string)null);}
		public void RemoveChave(string isSecao, string isChave){
			Chave key;
			key.secao = isSecao.ToUpper();
			key.chave = isChave.ToUpper();
			if (ihtChaves.ContainsKey(key))
				ihtChaves.Remove(key);
		}
		/// <summary>
		/// First collects each distinct section, then writes each section header followed by its
		/// keys. The order of sections and of keys follows Hashtable enumeration, not the original
		/// file.
		/// </summary>
		public void Salva(string isArq){
			ArrayList alSecoes = new ArrayList();
			string isValcab;
			string s = a.m.껫();
			foreach (Chave key in ihtChaves.Keys)
				if (! alSecoes.Contains(key.secao))
					alSecoes.Add(key.secao);
									//Etapa 2 - (re)grava as secoes com suas chaves e valores
			foreach (string t in alSecoes){						//Varre as secoes
				s = s + a.m.껙껧() + t + a.m.껙꺱();			/*Monta a secao*/	
				foreach (Chave key in ihtChaves.Keys){
						if (key.secao == t){							
							isValcab = (string)ihtChaves[(Chave) key];
							// The a.m.껱() prefix is added only when a value exists, so null-valued
							// keys are written alone.
							if (isValcab != null)
								isValcab = a.m.껱() + isValcab;
							s = s + key.chave + isValcab + a.m.껙껤();
						}
				}s += a.m.껙껤();
			}
			// Overwrites the target file with the rebuilt text.
			StreamWriter wrt = new StreamWriter(isArq);
			wrt.Write(s);
			wrt.Close();
		}
		public void Salva(){Salva(isArquivo);}
	}
}
