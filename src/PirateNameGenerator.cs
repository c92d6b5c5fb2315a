/*
 * Builds random pirate-style display names from fixed static word lists and checks names against
 * the player-name rules. GenerateName picks a first name by sex, which TryMakePiratey may reshape.
 * It draws a verb through UseVerb, an adjective by emotion and a noun by interest, all through
 * PickList. It joins them in one of several layouts, capitalised by Do1Cap, and retries until the
 * result fits MaxPlayerNameLength. GenerateCompletelyRandomName randomises the inputs and runs
 * each result through PrepareForNameCheck and IsValidNickname. There are no instance fields, so
 * results depend only on Unity's and NGUI's random state.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Holds no per-instance data. Every word list is a static array and the methods read no instance
/// state, so one instance can produce any number of names, as GenerateCompletelyRandomName does.
/// Several word lists contain the same word twice; because PickList picks by position, a repeated
/// word comes up twice as often.
/// </summary>
public class PirateNameGenerator
{
	/// <summary>
	/// Upper bound on name length, counting spaces and hyphens. GenerateName rejects any assembled
	/// name longer than this and tries again. IsValidNickname uses it as the inclusive upper limit,
	/// so a 20-character name passes and a 21-character name fails.
	/// </summary>
	public const int MaxPlayerNameLength = 20;
	/// <summary>
	/// Lower bound used twice by IsValidNickname. It sets the inclusive minimum total length, and
	/// it sets how many ASCII letters or digits must stand next to each other somewhere in the
	/// name. With the value 2, "Jo" passes but "A-B" fails, because no two alphanumerics touch.
	/// </summary>
	public const int MinPlayerNameLength = 2;

	/// <summary>
	/// Chooses which first-name list GenerateName draws from. Only Male and Female have their own
	/// list. Every other value draws from the female and male lists merged into one pool.
	/// </summary>
	public enum PirateSex
	{
		/// <summary>
		/// Selects m_maleNames alone when GenerateName has no first name supplied.
		/// </summary>
		Male,
		/// <summary>
		/// Selects m_femaleNames alone when GenerateName has no first name supplied.
		/// </summary>
		Female,
		/// <summary>
		/// GenerateName has no branch for this value or any value after it. Each of them falls into
		/// the combined female-plus-male draw, so Never, Unisex, FemaleOrMale and Invalid all
		/// behave the same.
		/// </summary>
		Never,
		Unisex,
		FemaleOrMale,
		Invalid
	}

	/// <summary>
	/// Steers the adjective list in GenerateName and, for the Ideas interest, the idea-noun list.
	/// RandomEmotion casts a random integer from 0 to 3 straight to this type. That only works
	/// while the members keep their default consecutive numbering starting at zero.
	/// </summary>
	public enum PirateEmotion
	{
		/// <summary>
		/// Picks m_VillainAdjectives. With the Ideas interest it picks villainous idea nouns for a
		/// loving pirate, or heroic and happy ones for a vanquishing pirate.
		/// </summary>
		Villainous,
		Foolish,
		Sad,
		/// <summary>
		/// Default emotion for GenerateName. It is also the adjective branch taken by any value not
		/// matched earlier, since the heroic list sits in the final else.
		/// </summary>
		Heroic
	}

	/// <summary>
	/// Chooses the noun family in GenerateName. RandomInterest draws a member by casting a number
	/// from 0 to 3. Reordering or renumbering the members changes which values it can produce.
	/// </summary>
	public enum PirateInterests
	{
		/// <summary>
		/// Default interest for GenerateName; draws nouns from m_ShipNouns.
		/// </summary>
		Ships,
		Animals,
		/// <summary>
		/// The only interest whose noun depends on the other arguments. The idea-noun list is
		/// chosen from both the emotion and doesLove.
		/// </summary>
		Ideas,
		/// <summary>
		/// GenerateName has no explicit test for this value. It reaches the final else branch,
		/// which draws from m_PirateNouns.
		/// </summary>
		Pirates
	}

	/// <summary>
	/// First names used when the sex is Male. For the other non-Female values these names form the
	/// second half of a combined pool. In that pool the female list comes first and every entry is
	/// equally likely. The larger list therefore supplies the larger share of picks. Entries keep
	/// their own capitalisation until Do1Cap lowercases everything after the first letter.
	/// </summary>
	private static string[] m_maleNames = { "Aakarshan", "Aaron", "Abaddon", "Abba", "Abban", "Abbas", "Abbott", "Abdel", "Abdiel", "Abdieso", "Abdul", "Abdullah", "Abe", "Abejundio", "Abel", "Abelard",
													"Abenzio", "Abercio", "Abernethy", "Abhay", "Abhi", "Abhijit", "Abhinav", "Abhishek", "Abhorson", "Abi", "Abie", "Abiel",
													"Abijah", "Abir", "Abisha", "Abner", "Abraham", "Abram", "Abrasha", "Absalom", "Abudemio", "Abundiantus", "Acacio", "Acario",
													"Accursius", "Ace", "Acelin", "Achilles", "Achyuta", "Ackerley", "Ackley", "Acton", "Acuzio", "Adair", "Adalardo", "Adalgiso",
													"Adalrico", "Adam", "Adar", "Addai", "Addison", "Addo", "Adeben", "Adeipho", "Adel", "Adelais", "Adelard", "Adelbert",
													"Adelfried", "Adelino", "Adelmo", "Adelphos", "Ademaro", "Aden", "Adeodatus", "Adhamh", "Adin", "Adir", "Adiran", "Aditya",
													"Adlai", "Adler", "Adley", "Admes", "Admon", "Adnan", "Adney", "Adolfo", "Adolph", "Adon", "Adoni", "Adonis",
													"Adony", "Adrastos", "Adrian", "Adriel", "Aegeon", "Aemilius", "Aeneas", "Aeolus", "Aeron", "Aetos", "Afro", "Agabo",
													"Agamemnon", "Agatone", "Agilard", "Agosto", "Agrippa", "Agu", "Agustin", "Ahab", "Ahearn", "Ahmed", "Ahmik", "Ahren",
													"Aidan", "Aiken", "Ailen", "Aimery", "Aimon", "Aindreas", "Ainsley", "Aitan", "Ajani", "Ajatashatru", "Ajax", "Ajayi",
													"Ajit", "Ajitabh", "Akaash", "Akama", "Akando", "Akbar", "Akello", "Akil", "Akim", "Akira", "Akiva", "Akiyama",
													"Akram", "Aksel", "Akshay", "Al", "Aladdin", "Alan", "Aland", "Alarbus", "Alard", "Alaric", "Alasdair", "Alastair",
													"Alban", "Alber", "Alberich", "Albern", "Albert", "Albin", "Albion", "Alcander", "Alcibiades", "Alcott", "Alden", "Alder",
													"Alderney", "Aldous", "Aldred", "Aldrich", "Aldridge", "Aldwin", "Aldwyn", "Alec", "Aled", "Alejandro", "Aleron", "Aleser",
													"Alessandro", "Alex", "Alexander", "Alexas", "Alexis", "Alfons", "Alfonso", "Alford", "Alfred", "Alger", "Algernon", "Algren",
													"Ali", "Alika", "Alim", "Alison", "Alistair", "Alister", "Allambee", "Allan", "Allard", "Allen", "Alleyne", "Allighiero",
													"Allister", "Almo", "Almon", "Alok", "Alonso", "Aloysius", "Alphonse", "Alphonso", "Alric", "Alroy", "Alston", "Altair",
													"Altman", "Alun", "Alvah", "Alvin", "Alvis", "Alwan", "Alwin", "Alwyn", "Amadeus", "Amadi", "Amado", "Amador",
													"Amal", "Amar", "Amaro", "Amaroo", "Amato", "Ambar", "Ambert", "Ambler", "Ambrose", "Amery", "Amherst", "Amida",
													"Amiel", "Amiens", "Amin", "Amir", "Amiri", "Amirov", "Amistad", "Amit", "Amitabh", "Amitava", "Ammon", "Amol",
													"Amon", "Amory", "Amos", "Amrit", "Amsden", "Amul", "Amulya", "Amund", "Anand", "Anant", "Anastasius", "Anatole",
													"Anay", "Ancel", "Anders", "Anderson", "Andreus", "Andrew", "Androcles", "Aneurin", "Ang", "Angada", "Angelo", "Angus",
													"Angwyn", "Anieli", "Anil", "Anirudhh", "Anish", "Aniston", "Anjuman", "Anker", "Ankit", "Ankur", "Annan", "Anniruddha",
													"Anno", "Anoke", "Anoki", "Anoop", "Ansari", "Anscom", "Ansel", "Anselm", "Anshul", "Anshuman", "Ansley", "Anson",
													"Anstice", "Antal", "Anthony", "Antigonus", "Antiochus", "Antipholus", "Anton", "Antoni", "Antonio", "Anu", "Anwar", "Anwell",
													"Anyon", "Apache", "Apari", "Apemantus", "Apollo", "Apostolos", "Aquila", "Ara", "Araluen", "Aram", "Aran", "Arana",
													"Archard", "Archer", "Archibald", "Archidamus", "Archie", "Arden", "Ardley", "Ardolph", "Ardon", "Aren", "Arend", "Ares",
													"Argus", "Argyll", "Ari", "Aric", "Aricin", "Ariel", "Ariki", "Arion", "Aristedes", "Aristo", "Aristotle", "Arizona",
													"Arje", "Arjun", "Arkin", "Arkwright", "Arland", "Arlen", "Arley", "Arlo", "Armand", "Armande", "Armando", "Armen",
													"Armon", "Armstrong", "Arnall", "Arnaud", "Arne", "Arnett", "Arnie", "Arnold", "Arnon", "Aron", "Aronne", "Aroon",
													"Arpiar", "Arran", "Arsen", "Arsenio", "Art", "Arthur", "Arthus", "Artie", "Arty", "Aruiragus", "Arun", "Arundel", "Arunta",
													"Arvad", "Arval", "Arvin", "Arvind", "Arviragus", "Arwin", "Asa", "Ascot", "Aseem", "Ash", "Ashburn", "Ashby", "Asher", "Ashford",
													"Ashish", "Ashliegh", "Ashlin", "Ashok", "Ashon", "Ashraf", "Ashton", "Ashur", "Ashutosh", "Ashwin", "Ashwini", "Asija", "Asim", "Askel", "Aslak", "Asparouh",
													"Astin", "Aston", "Asuman", "Asvathama", "Asvin", "Aswad", "Aswin", "Asztrik", "Atalik", "Atarah", "Atawn", "Athan", "Atharvan", "Athelstan", "Atherol", "Atherton",
													"Athol", "Athos", "Atilla", "Atiu", "Atlas", "Atley", "Atmajyoti", "Atman", "Atrayl", "Atrus", "Attila", "Attis", "Atul", "Atulya", "Atwater",
													"Atwell", "Atworth", "Auberon", "Aubert", "Aubin", "Aubrey", "Auburn", "Audric", "Audun", "Augustine", "Augustus", "Aurek", "Aurelio",
													"Aurelius", "Austell", "Austen", "Austin", "Autolucus", "Avan", "Avel", "Avenall", "Averell", "Averill", "Avery", "Avinash", "Aviv",
													"Avner", "Avon", "Avram", "Avrom", "Axel", "Axton", "Ayer", "Ayhner", "Aylward", "Aylwin", "Ayush", "Azariah",
													"Azi", "Azim", "Aziz", "Azriel", "Azzan", "Babar", "Babul", "Bacchus", "Bae", "Bahar", "Bailey", "Baingana",
													"Baird", "Bairn", "Bajnok", "Bakari", "Baker", "Balavan", "Balbo", "Balder", "Baldric", "Baldwin", "Bale", "Balfour", "Bali",
													"Balint", "Ballard", "Balram", "Balthasar", "Balthazar", "Balun", "Bancroft", "Bandele", "Bane", "Banjora", "Bankim", "Banning",
													"Banquo", "Bansi", "Baptista", "Barabas", "Barak", "Baran", "Barber", "Barclay", "Barden", "Bardo", "Bardolph", "Bardon", "Barega",
													"Barend", "Bari", "Barlow", "Barna", "Barnabas", "Barnard", "Barnardine", "Barnardo", "Barnet", "Barnett", "Barney", "Barnum",
													"Barny", "Baron", "Barrett", "Barry", "Bars", "Barse", "Bart", "Barth", "Bartholomew", "Barton", "Baruch", "Barwon", "Bashir", "Basil", "Basim", "Bassanio", "Bassett",
													"Bastiaan", "Bastian", "Bastien", "Bates", "Baudouin", "Baul", "Bavol", "Baxter", "Bay", "Bayanai", "Bayard", "Bayley", "Bazyli", "Beacan", "Beacher", "Beagan",
													"Beaman", "Beardsley", "Beathan", "Beattie", "Beau", "Beaumont", "Beauregard", "Bebe", "Becan", "Beck", "Becse", "Bede", "Bedrich", "Bela",
													"Belarius", "Beldon", "Belen", "Bellamy", "Bem", "Bemus", "Ben", "Bence", "Benedick", "Benedict", "Benito", "Benjamin", "Benjy", "Bennet", "Bennett", "Benny",
													"Benson", "Bentley", "Benton", "Benvolio", "Berenger", "Berg", "Bergen", "Berger", "Bergren", "Beriszl", "Berk", "Berkeley", "Berkly", "Bernard", "Bernardo", "Bernie",
													"Berny", "Berowne", "Berrigan", "Bersh", "Bert", "Berthold", "Bertie", "Bertram", "Berwyn", "Besnik", "Beval", "Bevan", "Beverly", "Bevis", "Beyers",
													"Bhagirath", "Bharat", "Bhaskar", "Bhavesh", "Bhavin", "Bhavya", "Bhim", "Bhima", "Bhishma", "Bhrigu", "Bhudev", "Bhupen",
													"Bhupendra", "Bhuvan", "Bialy", "Bilal", "Bill", "Billy", "Bing", "Bingham", "Binyamin", "Biondello", "Birch", "Bishop", "Bitalo", "Bjorn", "Blade", "Blaine", "Blair",
													"Blaise", "Blake", "Blakeley", "Blaxland", "Blaxton", "Blaz", "Bledig", "Blythe", "Bo", "Boa", "Boaz", "Bob", "Bobbie", "Bobby",
													"Bod", "Boden", "Bodo", "Bodor", "Bogart", "Bogdan", "Bolton", "Bonamy", "Bonar", "Bond", "Bonner", "Booker", "Boone", "Booth", "Borachio",
													"Borden", "Borg", "Boris", "Bosley", "Boswell", "Bosworth", "Botan", "Botond", "Bottom", "Boult", "Bourke", "Bowen", "Bowie",
													"Bowman", "Boyce", "Boyd", "Boyden", "Boyet", "Brabantio", "Brad", "Braden", "Bradford", "Bradley", "Bradwell", "Brady",
													"Brae", "Brahnan", "Bram", "Bramwell", "Bran", "Branch", "Brand", "Brandeis", "Brander", "Brandon", "Branko", "Brant", "Braxton", "Bray",
													"Brayden", "Braz", "Brazil", "Brecon", "Brencis", "Brendan", "Brennan", "Brent", "Breok", "Breton",
													"Brett", "Brewster", "Briac", "Brian", "Briand", "Brice", "Brigham", "Brighton", "Brij", "Brijesh", "Brinley", "Brishen", "Bristol",
													"Brock", "Broderick", "Brodie", "Brodny", "Brody", "Brom", "Bromley", "Bronson", "Brook", "Brooke", "Broughton", "Brown",
													"Bruce", "Bruno", "Brutus", "Bryan", "Bryant", "Bryce", "Brychan", "Bryn", "Brynmor", "Buck", "Buckley", "Bud",
													"Buddy", "Budi", "Burchard", "Burdon", "Burgess", "Burhan", "Burian", "Burke", "Burl", "Burle", "Burley", "Burnaby", "Burnard",
													"Burne", "Burnell", "Burnet", "Burnu", "Burnum", "Burr", "Burt", "Burton", "Busby", "Buster", "Butler", "Byford",
													"Bylent", "Byng", "Byron", "Cable", "Cadby", "Cadell", "Cadeo", "Cadman", "Cadmus", "Cadogan", "Caedmon", "Caerwyn", "Caesar",
													"Cahil", "Cailan", "Cailean", "Cain", "Caine", "Caithness", "Caius", "Cajan", "Cal", "Calder", "Caldwell", "Caleb", "Caley",
													"Calhoun", "Caliban", "Calisto", "Calixto", "Callis", "Calum", "Calvert", "Calvin", "Calvine", "Cam", "Camden", "Cameron", "Camille",
													"Camillo", "Camlin", "Campbell", "Candan", "Candidius", "Cane", "Canice", "Cannon", "Canute", "Capers", "Caphis", "Capucius", "Capulet",
													"Caradoc", "Carden", "Cardew", "Carel", "Carey", "Carl", "Carleton", "Carlin", "Carlisle", "Carlo", "Carlos", "Carlton",
													"Carlyle", "Carlyon", "Carmelo", "Carne", "Carnelian", "Carr", "Carrick", "Carrington", "Carroll", "Carson", "Carsten", "Carsyn",
													"Carter", "Carvell", "Carver", "Carwyn", "Cary", "Case", "Casey", "Casimir", "Caspar", "Casper", "Cassidy", "Cassio", "Cassius", "Castel", "Cathal", "Cathan", "Cathmor",
													"Cato", "Caton", "Cavan", "Cayden", "Ceasar", "Cecil", "Cedric", "Cemal", "Cengis", "Cerimon", "Cesar", "Chad", "Chadwick", "Chahaya",
													"Chaika", "Chaim", "Chal", "Chale", "Challis", "Chalmers", "Chaman", "Chan", "Chance", "Chancellor", "Chancey", "Chandan", "Chander",
													"Chandler", "Chandra", "Chane", "Chaney", "Channing", "Chapal", "Chapin", "Chapman", "Charan", "Charles", "Charleton", "Charlton", "Chas",
													"Chase", "Chata", "Chatillon", "Chaucer", "Chauncey", "Chayton", "Chen", "Cheney", "Cherokee", "Chester", "Chet", "Chetan", "Chetwin", "Chevalier",
													"Chevy", "Cheyenne", "Cheyney", "Chiamaka", "Chico", "Chike", "Chilton", "Chin", "Chinmay", "Chintu", "Chiranjeev", "Chiron", "Chrirag", "Chris", "Christian",
													"Christie", "Christmas", "Christopher", "Christos", "Christy", "Chrysander", "Chuck", "Chuckie", "Chung", "Churchill", "Cian", "Ciaran", "Cicero",
													"Ciceron", "Ciel", "Ciprian", "Ciprien", "Ciro", "Clachas", "Clancy", "Clarence", "Clark", "Clarke", "Claude", "Claudio", "Claudius", "Claus",
													"Clay", "Clayland", "Clayton", "Cleary", "Cledwyn", "Clem", "Clemens", "Clement", "Cleon", "Cleve", "Cleveland", "Cliff", "Clifford",
													"Clifton", "Clint", "Clinton", "Clitus", "Clive", "Cloten", "Clovis", "Clunes", "Clyde", "Coalan", "Cobar", "Cobden", "Cobweb", "Cody", "Cohn", "Colbert",
													"Colby", "Cole", "Coleman", "Colin", "Collin", "Colman", "Colon", "Coltin", "Colton", "Columba", "Coman", "Comfort", "Cominius", "Compton",
													"Conall", "Conan", "Condon", "Conlan", "Conley", "Conn", "Conner", "Connley", "Connor", "Conor", "Conrad", "Conrade", "Conroy", "Constantine",
													"Conway", "Cooper", "Coorain", "Corban", "Corbett", "Corcoran", "Cordell", "Corey", "Corin", "Cormac", "Cornelian", "Cornelius", "Cornell",
													"Cort", "Corwin", "Cory", "Cosmo", "Costard", "Coty", "Court", "Courtland", "Courtney", "Craig", "Crandon", "Cranley", "Cranmer", "Cranog", "Crawford",
													"Creighton", "Crewe", "Crisiant", "Crispin", "Cristian", "Cristiano", "Cristo", "Cromwell", "Cronan", "Crosby", "Csaba", "Cseke",
													"Csenger", "Csepel", "Csombor", "Csongor", "Ctirad", "Cuba", "Cubert", "Cullen", "Cupid", "Curan", "Curio", "Curnow", "Curran", "Currier", "Curry", "Curt",
													"Curtis", "Cuthbert", "Cutler", "Cutter", "Cy", "Cymbeline", "Cynfor", "Cynric", "Cyprian", "Cyrano", "Cyric", "Cyril", "Cyrus",
													"Dabert", "Dacey", "Dade", "Dafydd", "Dag", "Dagan", "Dagobert", "Dahana", "Dai", "Dail", "Dakarai", "Dakota", "Dakshesh", "Daku",
													"Dalbert", "Daley", "Dallas", "Dallin", "Dalton", "Daly", "Dalziel", "Damek", "Damen", "Damian", "Damien", "Damodar", "Damon", "Dan", "Dana", "Danby", "Dane",
													"Daniel", "Danior", "Dannie", "Danny", "Dante", "Dara", "Darby", "Darcy", "Darel", "Daren", "Darien", "Darin", "Darius", "Darnell", "Darrel", "Darrell",
													"Darren", "Darryl", "Darshan", "Dartagnan", "Darthmouth", "Darton", "Daruka", "Darwin", "Daryl", "Dattatreya", "Dave", "Davey", "David", "Davidson", "Davie", "Davin", "Davis",
													"Davy", "Dawa", "Dayton", "Deacon", "Dean", "Decker", "Declan", "Decretas", "Dedric", "Dedrick", "Deepak", "Deiphobus", "Del", "Delaney", "Delano", "Delbert",
													"Deli", "Dell", "Delling", "Delmar", "Delmore", "Delroy", "Delsin", "Delwyn", "Deman", "Demas", "Demetrius", "Demitrius", "Demos", "Dempe", "Dempsey",
													"Dempster", "Demyan", "Denby", "Denes", "Denham", "Denholm", "Denis", "Deniz", "Denley", "Dennis", "Dennison", "Denton", "Denver", "Denzel", "Denzil", "Deo", "Derain",
													"Derby", "Derek", "Derex", "Dermot", "Derrell", "Derren", "Derrick", "Derron", "Derry", "Derward", "Derwent", "Derwin", "Derwood", "Derwyn", "Des",
													"Desiderio", "Desiderius", "Desmond", "Dev", "Devang", "Devante", "Devarsi", "Devdan", "Deverell", "Devereux", "Devesh", "Devi", "Devin", "Devitri", "Devlin",
													"Devon", "Devrity", "Dewey", "Dewi", "Dewitt", "Dexter", "Dhananjay", "Dharma", "Dharmavira", "Dharmendra", "Dharmesh", "Dharuna", "Dhatri", "Dhaval", "Dheran",
													"Dhruv", "Diamond", "Dian", "Diarmad", "Diarmid", "Dick", "Dickie", "Dickinson", "Dickson", "Dicky", "Didier", "Diederik", "Diego", "Dieter", "Dietrich",
													"Digby", "Diggory", "Dilip", "Dillon", "Dimitri", "Dinesh", "Dinkar", "Dino", "Dinsdale", "Diomedes", "Dion", "Dione", "Dionysus", "Dirk", "Dirke", "Divyesh",
													"Dixon", "Djavan", "Dmitri", "Dobry", "Dodd", "Dogberry", "Dolabella", "Dolan", "Dolf", "Dolph", "Dominic", "Dominick", "Domokos", "Don", "Donahue", "Donalbain", "Donald",
													"Donatien", "Donato", "Donegal", "Donnelly", "Donnie", "Donny", "Donoghue", "Donohue", "Donovan", "Dooley", "Dorak", "Doran", "Dorian", "Dorjee", "Doron", "Dorset",
													"Dory", "Doug", "Dougal", "Douglas", "Douglass", "Dov", "Dover", "Dow", "Doyle", "Dragan", "Drake", "Drew", "Driscoll", "Dromio", "Drostan", "Druce",
													"Drury", "Dryden", "Drystan", "Duane", "Duarte", "Dudley", "Duff", "Dugal", "Dugald", "Dugan", "Duglas", "Duke", "Dull", "Dumaine", "Duman", "Dunbar", "Duncan", "Dunham", "Dunley", "Dunmore", "Dunn", "Dunstan",
													"Dural", "Durand", "Duranjaya", "Durant", "Durdanius", "Durham", "Durjaya", "Durmada", "Durriken", "Durward", "Durwin", "Dusan", "Dustin", "Dutch", "Dvimidha", "Dwaine", "Dwane",
													"Dwayne", "Dwennon", "Dwight", "Dyami", "Dyfan", "Dylan", "Dymas", "Dyre", "Eachan", "Eamnonn", "Eamon", "Earl", "Earnest", "Earvin",
													"Eaton", "Eban", "Ebenezer", "Eberhard", "Ebrahim", "Ed", "Edan", "Edbert", "Eddie", "Eddy", "Eden", "Edgar", "Edgardo", "Edison", "Edlin", "Edmond",
													"Edmund", "Edolf", "Edom", "Edric", "Edsel", "Edward", "Edwardo", "Edwin", "Efrain", "Efram", "Efrem", "Egan", "Egbert",
													"Egerton", "Egeus", "Egil", "Eglamour", "Egmont", "Egon", "Egor", "Egyed", "Ehner", "Ehno", "Ehnore", "Ehren", "Ehud", "Eideard", "Einar", "Eirik", "Eisig",
													"Ekachakra", "Eknath", "Eladio", "Elan", "Eland", "Elbert", "Elbow", "Elden", "Eldin", "Eldon", "Eldred", "Eldric", "Eldrich", "Eldridge", "Eldwin",
													"Eleazar", "Elek", "Elezar", "Elgan", "Elgar", "Eli", "Elia", "Elias", "Elijah", "Eliot", "Elisha", "Elkan", "Ellar", "Ellard", "Ellery", "Elliot",
													"Elliott", "Ellis", "Ellison", "Elmar", "Elmo", "Elner", "Eloy", "Elroy", "Elsdon", "Elston", "Elton", "Elu", "Elvin", "Elvis", "Elvy", "Elward", "Elwin", "Elwood", "Ely", "Emerson", "Emery", "Emil", "Emilio", "Emir", "Emlen", "Emlyn",
													"Emmanuel", "Emmet", "Emrey", "Emrick", "Emrys", "Emyr", "Enda", "Endymion", "Eneas", "Engelbert", "Ennis", "Ennor", "Enoch", "Enos", "Enrico", "Enrique", "Enzo", "Eoin", "Ephraim",
													"Erasmus", "Erastus", "Ercole", "Erebus", "Erek", "Erhard", "Eric", "Erik", "Erin", "Erith", "Erland", "Ermanno", "Ernest", "Ernie", "Eros", "Errol", "Erroll", "Erskine", "Eruera",
													"Ervin", "Erwin", "Eryx", "Esau", "Esbern", "Escalus", "Escanes", "Esidor", "Esmond", "Esra", "Essex", "Essien", "Este", "Esteban", "Estes",
													"Ethan", "Ethelred", "Etienne", "Eton", "Ettore", "Etzel", "Euan", "Eudor", "Eugene", "Eumann", "Euridice", "Eurwyn", "Eusebio", "Eustace", "Evan",
													"Evander", "Evangelos", "Evelyn", "Everard", "Everet", "Everett", "Everild", "Everley", "Evzen", "Ewald", "Ewan", "Ewart", "Ewing", "Eyan", "Eydie",
													"Ezekiel", "Ezio", "Ezra", "Faber", "Fabian", "Fabrice", "Fabron", "Fadil", "Fagan", "Fairfax", "Fairley", "Faisal", "Falgun", "Falk", "Falkner",
													"Fallon", "Fane", "Faraji", "Farand", "Farid", "Fariel", "Farkas", "Farley", "Farman", "Farnell", "Farnley", "Farook", "Farquhar", "Farrar", "Farrell", "Farriss",
													"Faulkner", "Faust", "Favian", "Faxon", "Faysal", "Fear", "Februus", "Fedele", "Federico", "Felipe", "Felix", "Felton", "Fenn", "Fenton", "Fenwick",
													"Feodore", "Ferdinand", "Ferenc", "Fergal", "Fergus", "Ferguson", "Fernando", "Fernleigh", "Fernley", "Feroz", "Ferran", "Ferrand", "Ferrer", "Ferris", "Feste", "Festus", "Ffionn",
													"Fiachra", "Fidel", "Fielding", "Fife", "Figaro", "Filbert", "Filip", "Filippo", "Finbar", "Fineas", "Fingal", "Finian", "Finlay", "Finley", "Finn", "Finnegan", "Fionn",
													"Firdos", "Firmin", "Firth", "Fisk", "Fitch", "Fitz", "Fitzgerald", "Fitzhugh", "Fitzjames", "Fitzpatrick", "Fitzroy", "Fjodor", "Flannan", "Flannery", "Flavian",
													"Flavius", "Fleance", "Fleeting", "Fleming", "Fletcher", "Flint", "Floke", "Florian", "Floritzel", "Floyd", "Fluellen", "Flynn", "Fodor", "Folant", "Folkus", "Fonz", "Fonzie",
													"Forbes", "Ford", "Forest", "Forester", "Forrest", "Forrester", "Forster", "Fortescue", "Fortinbras", "Fortunato", "Foster", "Francis", "Francis", "Francisco", "Frank",
													"Franklin", "Frans", "Franz", "Fraser", "Frasier", "Frayne", "Fred", "Freddie", "Freddy", "Frederick", "Free", "Freeman", "Fremont", "Frigyes", "Frith", "Fritz",
													"Froth", "Fudo", "Fujita", "Fulbright", "Fuller", "Fulton", "Furnell", "Fyfe", "Fyodor", "Gabai", "Gable", "Gabor", "Gabriel", "Gadiel", "Gadil", "Gafna", "Gagan", "Gage",
													"Gair", "Gaius", "Galahad", "Gale", "Galen", "Galeno", "Galip", "Gallagher", "Gallard", "Galloway", "Gallus", "Galor", "Galton", "Galvin", "Galway", "Gamal",
													"Gamaliel", "Gaman", "Gamba", "Gamble", "Gamel", "Ganan", "Gandolf", "Ganesh", "Gannon", "Ganymede", "Gara", "Gardiner", "Gardner", "Gareth", "Garett", "Garfield",
													"Garin", "Garland", "Garman", "Garmond", "Garner", "Garnet", "Garrett", "Garrick", "Garridan", "Garrison", "Garron", "Garry", "Garth", "Garton", "Garvey", "Garvin", "Garwood",
													"Gary", "Garyson", "Gaspar", "Gassy", "Gaston", "Gaurav", "Gautam", "Gautama", "Gautier", "Gavan", "Gavin", "Gavrie", "Gavril", "Gawain", "Gayle", "Gaylord", "Geary",
													"Gedeon", "Geert", "Geet", "Geir", "Gelar", "Gene", "Genesis", "Geoff", "Geoffrey", "Geordi", "Geordie", "George", "Gerad", "Geraint", "Gerald", "Gerard", "Gerik", "Germain",
													"Gerome", "Geronimo", "Gerry", "Gershom", "Gervase", "Gerwyn", "Gerzson", "Gethin", "Ghassan", "Gi", "Giacobbe", "Giacomo", "Gianni", "Gibson", "Gideon", "Gifford", "Gilbert",
													"Gilby", "Gilchrist", "Giles", "Gilford", "Gillespie", "Gillet", "Gilmer", "Gilroy", "Gino", "Ginton", "Giordano", "Giovanni", "Giraldo", "Girish", "Girra", "Girvan", "Giulio",
													"Giuseppe", "Givon", "Gladstone", "Gladwin", "Glanville", "Glen", "Glendon", "Glenn", "Glover", "Glyn", "Glynn", "Goddard", "Godfrey", "Godwin", "Golding", "Goliath", "Gomer",
													"Gomez", "Gonzalo", "Gopal", "Gordon", "Gordy", "Gore", "Gorman", "Goronwy", "Gorran", "Gottfried", "Gough", "Govinda", "Gower", "Grady", "Graeme", "Graham", "Granger", "Grant", "Grantham", "Granville", "Gratian", "Gratiano",
													"Grayson", "Greg", "Greger", "Gregg", "Gregory", "Gremio", "Gresham", "Greville", "Griffin", "Griffith", "Griswold", "Grosvenor", "Grover", "Grumio", "Gryffyn", "Gugliehno", "Guiderius", "Guido", "Guildenstern", "Guildford", "Guillaume",
													"Guillermo", "Gul", "Gulab", "Gunnar", "Gunther", "Guntur", "Gurion", "Gurkan", "Gus", "Gustav", "Guthrie", "Guy", "Gwilym", "Gwyn", "Gwynfor", "Gye", "Gyles", "Gyula", "Ha-Neul", "Habib", "Hackett", "Hadar", "Hadden", "Haddon", "Hadi", "Hadley", "Hadrian", "Hadwin", "Hafiz",
													"Hagan", "Hagen", "Hagley", "Hahn", "Haig", "Haile", "Haines", "Hakan", "Hakim", "Hakon", "Hal", "Halbert", "Halden", "Haldor", "Hale", "Haley", "Halford", "Halian", "Halifax", "Halil", "Hall", "Hallam", "Halse", "Halsey", "Halstead", "Halsten", "Halton", "Halvard", "Hamal", "Hamar", "Hamid", "Hamilton", "Hamish", "Hamlet", "Hamlin", "Hamon", "Hampton",
													"Hanan", "Handel", "Hanford", "Hani", "Hank", "Hanke", "Hanley", "Hannes", "Hannibal", "Hannu", "Hans", "Hansel", "Hansi", "Hanson", "Haral", "Harald", "Harcourt", "Harden", "Hardik", "Harding", "Hardwin", "Hardy", "Hare",
													"Haresh", "Harford", "Hargreave", "Hari", "Harish", "Harith", "Harlan", "Harleigh", "Harley", "Harlow", "Harman", "Harold", "Haroun", "Harper", "Harrison", "Harry", "Harsh", "Hart", "Hartley", "Hartman", "Hartwell", "Hartwin",
													"Hartwood", "Haru", "Harun", "Harvey", "Harwin", "Harwood", "Hasad", "Hasim", "Haslett", "Hassan", "Hastin", "Hastings", "Havelock", "Haven", "Havika", "Hawley", "Hayden", "Hayes", "Hayward",
													"Haywood", "Hazlett", "Hazlitt", "Hearst", "Heath", "Heathcliff", "Heathcote", "Hecate", "Hector", "Heddwyn", "Hedley", "Heilyn", "Heinrich", "Heinz", "Helaku",
													"Helenus", "Helicanus", "Heller", "Helmut", "Helmuth", "Hemal", "Hemang", "Hemant", "Hemendra", "Hemi", "Henderson", "Hendra", "Hendy", "Henleigh", "Henley", "Henning", "Henri", "Henrik",
													"Henry", "Herb", "Herbert", "Hercules", "Herman", "Hermes", "Hermon", "Hernando", "Herold", "Herrick", "Hershel", "Herst", "Hertford", "Herve", "Hervey", "Herwin", "Hesketh", "Hew", "Hewett", "Hewie", "Hewston", "Heyward", "Hiatt", "Hieronymus",
													"Hilary", "Hildebrand", "Hillel", "Hilton", "Hippolyte", "Hiram", "Hiroshi", "Hirsh", "Hiten", "Hitendra", "Hitesh", "Ho", "Hobart", "Hogan", "Holbrook", "Holden", "Holger", "Holgernes", "Hollis", "Holman", "Holmes", "Holofernes",
													"Holt", "Homer", "Hont", "Hopkin", "Horace", "Horatio", "Hori", "Horst", "Hortensio", "Hortensius", "Horton", "Hosea", "Houghton", "Houston", "Howard", "Howe", "Howell", "Howie", "Hridayesh", "Hrishikesh", "Hsin",
													"Huatare", "Huba", "Hubert", "Hudson", "Huey", "Hugh", "Hugo", "Humbert", "Hume", "Humphrey", "Hunor", "Hunter", "Huntley", "Huon", "Hurst", "Hussain", "Hussein", "Hutton", "Huw", "Huxley", "Hyam",
													"Hyatt", "Hyde", "Hylton", "Hymen", "Hyram", "Hywel", "Iachima", "Iagan", "Iago", "Iain", "Ian", "Ibeamaka", "Ibrahim", "Icarus", "Ichabod", "Iden", "Idris", "Idwal", "Iestin", "Iestyn", "Ieuan", "Ifor", "Ignacio", "Ignatius", "Igor", "Ihorangi", "Ike", "Ikey",
													"Ilar", "Ilario", "Ilhan", "Ilias", "Ilie", "Ilya", "Imam", "Immanuel", "Imre", "Ince", "Indra", "Ingemar", "Inger", "Inglebert", "Ingmar", "Ingo", "Ingolf", "Ingram",
													"Inigo", "Innes", "Innocent", "Ioannes", "Iolo", "Iolyn", "Ion", "Iorweth", "Ira", "Iravan", "Irawaru", "Irvin", "Irving", "Irwin", "Isa", "Isaac", "Isaiah", "Isha", "Ishmael", "Ishver", "Isidore",
													"Isidro", "Israel", "Istvan", "Itzaak", "Itzak", "Itziamar", "Itzik", "Ivan", "Ivar", "Ives", "Ivo", "Ivor", "Izaak", "Jabari", "Jabez", "Jabir", "Jace", "Jacek", "Jack", "Jackson", "Jacob",
													"Jacques", "Jacy", "Jaedon", "Jael", "Jafar", "Jagdish", "Jagger", "Jago", "Jaiden", "Jaidev", "Jaidon", "Jaime", "Jake", "Jakob", "Jakub", "Jal", "Jaleel", "Jalen", "Jalil", "Jamal", "James", "Jamie", "Jamieson", "Jamison", "Jan", "Janak",
													"Janardan", "Janus", "Japhet", "Jaques", "Jared", "Jarek", "Jarel", "Jarlath", "Jarman", "Jaron", "Jaroslav", "Jarrad", "Jarrah", "Jarratt", "Jarred", "Jarrod", "Jarvis", "Jaryn", "Jason", "Jasper", "Jatin", "Java", "Javan",
													"Javed", "Javier", "Jay", "Jayant", "Jayden", "Jaysukh", "Jayvyn", "Jean", "Jed", "Jedd", "Jedediah", "Jedidiah", "Jedrek", "Jeevan", "Jeff", "Jefferson", "Jeffrey", "Jehosophat",
													"Jelani", "Jenkins", "Jens", "Jensen", "Jerald", "Jerara", "Jered", "Jeremiah", "Jeremias", "Jeremy", "Jeri", "Jericho", "Jermain", "Jermyn", "Jerod", "Jerold", "Jerolin", "Jerome", "Jerrard", "Jerrie", "Jerry", "Jervaise", "Jervis", "Jerzy",
													"Jesse", "Jesus", "Jet", "Jethro", "Jetmir", "Jibril", "Jiger", "Jilesh", "Jim", "Jimmie", "Jimmy", "Jimuta", "Jin", "Jinesh", "Jiri", "Jiro", "Jirra", "Jiten", "Jitender", "Jitendra", "Jivana", "Jivin", "Jo", "Joab", "Joachim", "Joakim", "Job",
													"Jocelin", "Jock", "Jody", "Joe", "Joel", "Joey", "Joh", "Johann", "Johannes", "John", "Johnny", "Johnson", "Jolyon", "Jon", "Jonah", "Jonathan", "Jonny", "Joo-Chan", "Joost", "Joram", "Jordan", "Jorge", "Jorgen", "Jorma", "Jory",
													"Jose", "Josef", "Joseph", "Joshua", "Josiah", "Joss", "Jourdain", "Jourdan", "Jove", "Jowan", "Jozef", "Jozsef", "Juan", "Judah", "Judd", "Jude", "Julian", "Julius",
													"Juma", "Jung", "Junior", "Junius", "Jurgen", "Justin", "Justus", "Jyotis", "Kabir", "Kabos", "Kada", "Kadin", "Kadir", "Kadosa", "Kahn",
													"Kahoku", "Kai", "Kaikara", "Kailash", "Kain", "Kalani", "Kalb", "Kalden", "Kale", "Kaleb", "Kaleo", "Kalid", "Kalidas", "Kalil", "Kalkin", "Kalman",
													"Kalpanath", "Kalti", "Kama", "Kamadev", "Kamal", "Kami", "Kamil", "Kamlesh", "Kanak", "Kanan", "Kanaye", "Kane", "Kaniel", "Kano", "Kapil",
													"Kaplony", "Kapolcs", "Karan", "Kardal", "Kardos", "Karel", "Kari", "Karim", "Karl", "Karma", "Karol", "Karsa", "Karsten", "Kartal", "Kartik", "Kartikeya",
													"Kasch", "Kasen", "Kasey", "Kasim", "Kasimir", "Kaspar", "Kasper", "Kateb", "Kathel", "Kauri", "Kaushal", "Kaushik", "Kavan", "Kavi", "Kay",
													"Kayin", "Kayne", "Kazimir", "Kean", "Keane", "Kearney", "Keary", "Keaton", "Kedar", "Keefe", "Keegan", "Keeland", "Keeley", "Keenan", "Keeran", "Kees",
													"Kegan", "Keir", "Keiran", "Keith", "Kelan", "Kelby", "Keled", "Keleman", "Kell", "Kellen", "Keller", "Kelly", "Kelsey", "Kelso", "Kelt", "Kelvin", "Kemal", "Kembell", "Kemble", "Kemenes", "Kemp", "Ken", "Kenan",
													"Kendall", "Kende", "Kendra", "Kendrick", "Kenelm", "Kenley", "Kenn", "Kennard", "Kennedy", "Kenneth", "Kenny", "Kenrich", "Kenrick", "Kent", "Kenton", "Kenver", "Kenward", "Kenwyn", "Kenya", "Kenyon", "Keon", "Keona", "Keoni", "Ker", "Kerby",
													"Kerecsen", "Kereteki", "Kermit", "Kern", "Kernick", "Kernow", "Kerr", "Kerrin", "Kerry", "Kers", "Kersen", "Kerwin", "Keshav", "Kester", "Ketan", "Keve", "Keverne", "Kevin", "Keyon", "Khairi", "Khalid", "Khalif", "Khalil", "Khorshed",
													"Khortdad", "Khoury", "Kiefer", "Kieran", "Killara", "Killian", "Kim", "Kimball", "Kimberley", "Kin", "King", "Kinga", "Kingsley", "Kingston", "Kinnard", "Kinnel", "Kinsey", "Kintan", "Kipling", "Kipp", "Kiran", "Kirby",
													"Kirill", "Kirit", "Kirk", "Kirkley", "Kirkwood", "Kiron", "Kirwin", "Kisho", "Kishore", "Kit", "Kito", "Kitto", "Kiva", "Kiyoshi", "Klaas", "Klaes", "Klaud", "Klaus", "Klea", "Klemens", "Kliment", "Knox", "Knut", "Kolet", "Kolos", "Kolya", "Konan", "Konol", "Konrad",
													"Konstantin", "Kont", "Kontar", "Koora", "Koorong", "Korey", "Kornel", "Korvin", "Kosmo", "Kostya", "Kovan", "Kozma", "Kripa", "Kris", "Krischnan", "Krishna", "Krispen", "Krispin", "Kristen", "Kristian", "Kristoffer", "Krunal", "Kulan", "Kuldeep", "Kulvir", "Kumar", "Kunal", "Kund", "Kupe",
													"Kurt", "Kuruk", "Kusagra", "Kush", "Kushan", "Kwan", "Kyle", "Kyler", "Kynan", "Kyne", "Kyran", "Laban", "Label", "Laborc", "Lachlan", "Lacy", "Ladd", "Ladislav", "Ladomar", "Lae", "Laertes",
													"Lafayette", "Lafeu", "Lai", "Laibrook", "Laidley", "Laird", "Lakota", "Lakshman", "Lakshya", "Lalit", "Lam", "Laman", "Lamar", "Lambert", "Lamberto", "Lamech", "Lamont", "Lance", "Lancelot", "Lander",
													"Landers", "Landon", "Lane", "Lang", "Langford", "Langley", "Langston", "Langworth", "Lani", "Lann", "Lanny", "Lantos", "Lanyon", "Laoghaire", "Laris", "Larrie", "Larry", "Lars", "Larson",
													"Lartius", "Lascelles", "Lasse", "Laszlo", "Latham", "Latif", "Latimer", "Lauchlan", "Laughlin", "Launce", "Launcelot", "Laurence", "Laurie", "Lavache", "Lawford", "Lawler", "Lawley",
													"Lawrance", "Lawrence", "Lawson", "Lawton", "Laxman", "Layland", "Layton", "Lazarus", "Leal", "Leander", "Lear", "LeBeau", "Lech", "Lee", "Lehel", "Leif", "Leigh", "Leighton", "Leith", "Lel", "Leland", "Lemuel", "Len",
													"Lennie", "Lennon", "Lennox", "Lenny", "Lensar", "Leo", "Leon", "Leonard", "Leonardo", "Leonato", "Leonidas", "Leonine", "Leontes", "Leopold", "Leron", "Leroy", "Leshem", "Lesley", "Leslie", "Lesta", "Lester",
													"Lev", "Levent", "Levente", "Leverett", "Leverton", "Levi", "Levin", "Lewie", "Lewis", "Lex", "Leyman", "Li", "Liall", "Liam", "Lief", "Lincoln", "Lind", "Lindan", "Lindberg", "Lindell", "Linden", "Lindley", "Lindsay", "Linford", "Linley",
													"Linton", "Linus", "Linwood", "Lionel", "Lipet", "Lisle", "Litton", "Livingston", "Ljluka", "Llewellyn", "Llfryn", "Lloyd", "Lobsang", "Loch", "Locke", "Lockwood", "Lodovico", "Logan", "Lokesh", "Loman", "Lombard",
													"Lome", "Lon", "London", "Longaville", "Lonnie", "Lorand", "Lorant", "Loren", "Lorenz", "Lorenzo", "Lorimer", "Lorin", "Lorinc", "Loring", "Lorne", "Lothair", "Lothar", "Lothario", "Loughlin", "Louis", "Lovel", "Lovell", "Lowan", "Lowell", "Loxley",
													"Loyal", "Luc", "Lucas", "Lucentio", "Lucian", "Lucilius", "Lucio", "Lucius", "Lucretius", "Lucullus", "Ludlow", "Ludovic", "Ludvig", "Ludwig", "Ludwik", "Luigi", "Luis", "Luke", "Lundy", "Lunt", "Luther", "Luzio", "Lykaios", "Lyle", "Lyman", "Lymoges",
													"Lyn", "Lyndell", "Lyndon", "Lynn", "Lyonel", "Lyre", "Lysander", "Lysimachus", "Lytton", "Maaka", "Maarten", "Mablevi", "Mabon", "Mac", "Macarius", "Macbeth", "Macdonald", "Macduff", "Mace", "Macey", "Mackay", "Mackenzie", "Macmorris", "Macon", "Macy", "Madan",
													"Maddock", "Maddox", "Madhav", "Madhusudhana", "Madison", "Madoc", "Madron", "Magee", "Magne", "Magnus", "Magus", "Mahabala", "Mahavira", "Mahendra", "Mahesh", "Mahir", "Mahmood", "Mahomet", "Mahon", "Maitland", "Maitreya", "Majid", "Major", "Maka", "Makani",
													"Makepeace", "Makis", "Mako", "Maksim", "Makya", "Mal", "Malachi", "Malcolm", "Malcom", "Malden", "Malik", "Malin", "Malise", "Mallee", "Mallory", "Malone", "Malvern", "Malvolio", "Mamillius", "Mamoru", "Manavendra", "Manchu", "Manco",
													"Mandek", "Mandel", "Mander", "Mandhatri", "Mandu", "Manfield", "Manfred", "Mani", "Manik", "Manish", "Manley", "Mannie", "Manning", "Mannix", "Manny", "Manoj", "Mansa", "Mansoor", "Mansukh", "Mansur", "Manu", "Manuel", "Manus", "Marama", "Marc",
													"Marcade", "Marcel", "Marcell", "Marcello", "Marcellus", "Marcin", "Marco", "Marcos", "Marcus", "Marden", "Mardian", "Margarelon", "Marian", "Marijan", "Marino", "Mario", "Marion", "Marius", "Mark", "Markandeya", "Marland", "Marley", "Marlon",
													"Marlow", "Marmaduke", "Marmion", "Maron", "Marot", "Marron", "Marsden", "Marsh", "Marshall", "Marston", "Martin", "Martius", "Marty", "Marvin", "Marvyn", "Masa", "Masakazu", "Maslin", "Mason", "Massimo", "Masud", "Matai", "Matanga", "Matareka",
													"Matari", "Mather", "Matt", "Matthew", "Maui", "Maurice", "Mawgan", "Max", "Maxey", "Maximilian", "Maxwell", "Mayer", "Maynard", "Mayon", "Mead", "Meara", "Mearann", "Mecaenus", "Medord", "Medwin", "Megyer", "Mehetabel", "Mehul", "Meir", "Meirion", "Meka", "Mel", "Melancton", "Melbourne", "Melburn", "Melchior", "Melford", "Melik", "Melor",
													"Melrose", "Melun", "Melville", "Melvin", "Melvyn", "Menachem", "Menadue", "Menas", "Mendel", "Menecrates", "Menelaus", "Menenius", "Menteith", "Menyhart", "Mercade", "Mercer", "Mercutio", "Meredith", "Merle", "Merlin",
													"Merrick", "Merrill", "Merryn", "Mert", "Merten", "Merton", "Merv", "Mervin", "Mervyn", "Messala", "Mete", "Meyer", "Mica", "Micah", "Michael", "Michelangelo", "Mick", "Mickey", "Midas", "Miguel", "Mihaly", "Mihir", "Mikael", "Mike",
													"Mikhail", "Miki", "Mikkel", "Mikkeli", "Mikko", "Miklos", "Miko", "Miksa", "Milan", "Milbourn", "Milburn", "Miles", "Milford", "Milind", "Millard", "Miller", "Milo", "Milos", "Milton", "Minar", "Minas", "Miner", "Minesh", "Ming", "Mingma",
													"Minos", "Miro", "Miroslav", "Mischa", "Mitali", "Mitch", "Mitcham", "Mitchel", "Mitchell", "Mitesh", "Mladen", "Moffatt", "Mog", "Mogens", "Mogo", "Mohammed", "Mohan", "Mohin", "Mohinder", "Mohit", "Molloy", "Monro", "Monroe", "Montague", "Montana",
													"Montano", "Monte", "Montego", "Montgomery", "Monti", "Montmorency", "Monty", "Mopsa", "Mor", "Moray", "Morcum", "Mordecai", "Mordred", "Morgan", "Moriarty", "Morice", "Moritz", "Morland", "Morley", "Morrell", "Morrie", "Morris",
													"Morrison", "Morry", "Morse", "Mort", "Morten", "Mortimer", "Morton", "Morty", "Morven", "Moses", "Moshe", "Mosi", "Moss", "Mostyn", "Motega", "Moth", "Mountjoy", "Mowan", "Mubarak", "Muhammad", "Muir", "Mukasa", "Mukhtar", "Mukta", "Mukul", "Mukunda",
													"Mulga", "Mull", "Mullion", "Mumtaz", "Mungo", "Munro", "Murdoch", "Murdock", "Murphy", "Murray", "Musa", "Mustafa", "Mustardseed", "Mutius", "Muzaffer", "Myall", "Myer", "Myles", "Mylo", "Mylor", "Myron",
													"Naaman", "Nabendu", "Nabil", "Nabulung", "Nachiketa", "Nachmanke", "Nadav", "Nadir", "Naeem", "Nahum", "Naimish", "Nairn", "Nakul", "Nalong", "Nalren", "Nambur", "Namdev", "Namid", "Namir", "Nanda",
													"Nandin", "Nandor", "Nantan", "Napoleon", "Narayan", "Narayana", "Narciso", "Narcissus", "Nardu", "Narendra", "Naresh", "Narrah", "Narsi", "Nartana", "Nash", "Nasir", "Nassir", "Nat", "Natal", "Natale",
													"Natan", "Nathan", "Nathaniel", "Naum", "Naveen", "Nawang", "Nayan", "Neal", "Neale", "Ned", "Neddie", "Neddy", "Nedim", "Neel", "Neeraj", "Nehemiah", "Neil", "Neill", "Nek", "Nelek", "Nelson",
													"Nemo", "Neo", "Nerang", "Nerhim", "Nero", "Neron", "Nesim", "Nesip", "Nestor", "Nevada", "Nevan", "Neville", "Nevin", "Newbold", "Newell", "Newlyn", "Newman", "Newton", "Niall", "Nic", "Nicholas", "Nick", "Nickie",
													"Nickson", "Nicky", "Nico", "Nicodemus", "Nicol", "Nicolas", "Nieander", "Niel", "Niels", "Nieodemus", "Nigel", "Nihar", "Nike", "Nikhil", "Nikita", "Niklaus", "Nikunj", "Nilay", "Nils", "Nilson", "Nima",
													"Nimai", "Nimbus", "Nimesh", "Nimrod", "Ninian", "Nino", "Nioka", "Niraj", "Niramitra", "Niran", "Niranjan", "Nirav", "Nirel", "Nishad", "Nishan", "Nisi", "Nitesh", "Niven", "Nivens", "Nixon", "Noadiah",
													"Noah", "Noam", "Noble", "Nodin", "Noe", "Noel", "Noi", "Nolan", "Norbert", "Norbu", "Norm", "Norman", "Normand", "Norris", "North", "Northclif", "Northrop", "Norton", "Norville", "Norvin",
													"Norwell", "Norwood", "Nowell", "Nowra", "Nuncio", "Nur", "Nurhan", "Nuri", "Nye", "Nyek", "Nyle", "Nym", "Oakes", "Oakley", "Obadiah", "Obelix", "Oberon", "Obert", "Obiajulu", "Ochen",
													"Octavius", "Oddvar", "Odell", "Odern", "Odil", "Odin", "Odion", "Odolf", "Odon", "Odysseus", "Ogden", "Ogilvie", "Ogilvy", "Oglesby", "Oguz", "Okan", "Okely", "Okko", "Olaf", "Olcay",
													"Oldrich", "Oleg", "Oleos", "Olier", "Olin", "Oliver", "Olivier", "Ollie", "Omar", "Omarjeet", "Ompoly", "Ond", "Onslow", "Onur", "Ora", "Orad", "Oram", "Oran", "Orazio", "Orban",
													"Ordway", "Orelious", "Oren", "Orestes", "Orfeo", "Orford", "Orion", "Orlan", "Orlando", "Orman", "Ormond", "Ormos", "Oroiti", "Orpheus", "Orran", "Orren", "Orrin", "Orsen", "Orsino", "Orson",
													"Orton", "Orville", "Orvin", "Osaze", "Osbert", "Osborn", "Osborne", "Oscar", "Osgood", "Osip", "Oskar", "Oskari", "Osman", "Osmar", "Osmond", "Osric", "Ossian", "Oswald", "Oswin", "Oszlar", "Otello",
													"Othello", "Otis", "Ottavio", "Otto", "Otway", "Ove", "Ovid", "Owen", "Oxford", "Oxton", "Oz", "Ozan", "Ozaner", "Ozias", "Ozor", "Ozsvot", "Paavo", "Pablo", "Pacifico",
													"Packard", "Paco", "Paddy", "Padget", "Padgett", "Padmakar", "Padraig", "Padruig", "Page", "Pahniro", "Paige", "Paine", "Paki", "Palani", "Pallav", "Palmer", "Palti",
													"Pan", "Pancho", "Pancras", "Pancrazio", "Pandarus", "Pandita", "Pandya", "Pankaj", "Panos", "Panthino", "Panyin", "Paolo", "Parag", "Paramartha", "Paras", "Paris", "Park", "Parker", "Parkin",
													"Parlan", "Parolles", "Parr", "Parri", "Parrish", "Parry", "Parsefal", "Parsifal", "Parth", "Partha", "Pasang", "Pascal", "Pat", "Patamon", "Patern", "Patony", "Patrick", "Patroclus", "Patton", "Paul", "Paulo", "Pavel", "Pax",
													"Paxton", "Payton", "Pazman", "Peace", "Pearce", "Peder", "Pedr", "Pedrek", "Pedro", "Pedrog", "Pelin", "Pell", "Pellegrin", "Pelton", "Pemba", "Pembroke", "Penley", "Penn", "Penrice", "Penrith", "Penrod", "Penrose",
													"Pentele", "Penwyn", "Pepe", "Pepin", "Pepper", "Per", "Percival", "Percy", "Peregrine", "Pericles", "Peril", "Perri", "Perry", "Perth", "Pete", "Peter", "Petroc", "Petruchio", "Peverall", "Phelan", "Phelps", "Philario", "Philbert", "Philemon", "Philip", "Phillip", "Phillips", "Philo", "Philostrate",
													"Philotus", "Phineas", "Phoenix", "Phuoc", "Phuong", "Picerious", "Pickford", "Pierce", "Piero", "Pierpont", "Pierre", "Pierrot", "Piers", "Pierson", "Piet", "Pietro", "Pilan", "Pinch", "Pindan", "Pindari", "Pindarus",
													"Pino", "Pip", "Piran", "Pisanio", "Pistol", "Pita", "Pitney", "Pitt", "Pius", "Piusz", "Piyush", "Placido", "Plato", "Platon", "Platt", "Pluto", "Pol", "Polixenes", "Pollock", "Polonius", "Pomeroy", "Pompey", "Pongor", "Pontius",
													"Porter", "Powell", "Powys", "Prabhakar", "Prabodh", "Pradeep", "Praful", "Prakash", "Pramana", "Pramath", "Pramsu", "Pranav", "Pranay", "Prasad", "Prasanth", "Prasata", "Prashant", "Prasoon", "Prassana", "Pratap", "Pratik", "Pratyush", "Praveen", "Prayag", "Preetish", "Prem", "Prentice",
													"Prescott", "Presley", "Preston", "Prewitt", "Priam", "Price", "Primel", "Primo", "Prince", "Prior", "Prithu", "Privrata", "Probert", "Proctor", "Proculeius", "Prometheus", "Prosper", "Prospero", "Proteus", "Pryce", "Pryderi", "Pryor", "Ptolemy", "Publius",
													"Puck", "Pulkit", "Pundarik", "Puranjay", "Purujit", "Purvis", "Pusan", "Puskara", "Putnam", "Qadir", "Qasim", "Quasim", "Quemby", "Quennel", "Quentin", "Quigley", "Quillan", "Quilliam", "Quimby", "Quinby", "Quince", "Quincy", "Quinlan", "Quinn", "Quinney", "Quintin", "Quinton", "Quintus", "Quirce", "Quirino", "Rab",
													"Rabbie", "Rad", "Radborne", "Radcliff", "Radcliffe", "Radek", "Radford", "Radley", "Radman", "Radnor", "Radomír", "Raeburn", "Rafael", "Rafe", "Raffaele", "Rafferty", "Rafi", "Rafiq", "Rafu", "Raghnall", "Ragin", "Ragnar", "Rahman", "Rahul", "Raibeart",
													"Raidon", "Raimy", "Rainer", "Rainier", "Raivata", "Raj", "Rajan", "Rajanikant", "Rajendra", "Rajesh", "Rajiv", "Rakesh", "Raleigh", "Ralph", "Ralston", "Ram", "Raman", "Ramanuja", "Rambert", "Rambures", "Ramelan",
													"Rameses", "Ramesh", "Ramiro", "Ramon", "Ramsay", "Ramsden", "Ramsey", "Ranald", "Rance", "Rand", "Randal", "Randall", "Randell", "Randie", "Randolph", "Randy", "Ranen", "Ranger", "Rangi", "Ranjan",
													"Ranjeet", "Ranjit", "Rankin", "Ransford", "Ransley", "Ransom", "Rantidev", "Ranulf", "Raoul", "Raphael", "Rarna", "Rashid", "Rashne", "Rasmus", "Rastus", "Rata", "Ratri", "Rauf", "Raul",
													"Raven", "Ravi", "Ravid", "Ravindra", "Ravinger", "Rawiri", "Rawley", "Rawlins", "Rawly", "Rawson", "Ray", "Rayburn", "Raymon", "Raymond", "Raynard", "Rayner", "Raynold", "Razi",
													"Read", "Reading", "Reagan", "Rearden", "Reardon", "Rebel", "Redford", "Redman", "Redmond", "Redmund", "Reece", "Reed", "Reede", "Rees", "Reese", "Reeve", "Regan", "Regin", "Reginald", "Regis", "Rego", "Rehan",
													"Reid", "Reilly", "Reinhard", "Reinhold", "Remington", "Remus", "Remy", "Renaldo", "Renard", "Renaud", "Rendor", "Rene", "Renfred", "Renfrew", "Rennard", "Renny", "Renshaw", "Reuben", "Reuel", "Rex", "Rey", "Reynaldo",
													"Reynard", "Reynold", "Rezse", "Rhett", "Rhisiart", "Rhodes", "Rhodri", "Rhun", "Rhydwyn", "Rhys", "Rian", "Ric", "Richard", "Richman", "Rick", "Ricker", "Rico", "Rider", "Ridgeway", "Ridgley", "Ridley", "Rigby", "Rigg",
													"Rikard", "Rikin", "Riley", "Rimon", "Rinaldo", "Ring", "Ringo", "Rinzen", "Riordan", "Ripley", "Rishab", "Rishi", "Rishley", "Rishon", "Risley", "Riston", "Ritchell", "Ritchie", "Ritter", "Rivers", "Rizal", "Roald",
													"Roan", "Roarke", "Rob", "Robert", "Robertson", "Robi", "Robin", "Robinson", "Robyn", "Rocco", "Rochester", "Rock", "Rockley", "Rockwell", "Rocky", "Rod", "Rodd", "Roddie", "Roddy", "Roden", "Roderick",
													"Roderigo", "Rodman", "Rodney", "Rodolf", "Rodolfo", "Rodrigo", "Rodrigue", "Rodwell", "Rogan", "Rogelio", "Roger", "Rohan", "Rohit", "Rokus", "Roland", "Roldan", "Rolf", "Rollo", "Roly", "Roman", "Romeo", "Romney", "Romulus", "Ronak",
													"Ronald", "Ronan", "Rongo", "Roni", "Ronin", "Ronit", "Ronson", "Rooney", "Roosevelt", "Roper", "Rory", "Roscoe", "Rosencrantz", "Roshan", "Roslin", "Ross", "Roswald", "Roth", "Rothwell", "Rourke", "Routledge", "Rowell", "Rowland", "Rowley", "Rowse", "Rowson", "Roxbury", "Roy", "Royce", "Roydon", "Royston", "Ruark", "Ruben", "Rubens", "Rubin",
													"Ruchir", "Rudd", "Rudi", "Rudolph", "Rudy", "Rudyard", "Ruel", "Rufford", "Rufus", "Rugby", "Ruhinda", "Rumford", "Runako", "Rune", "Rupert", "Rupesh", "Rurik", "Rush", "Rushford", "Ruskin", "Russ", "Russel", "Russell", "Rusty", "Rutger", "Rutherford", "Rutland", "Rutledge", "Rutley", "Ry", "Ryan",
													"Rycroft", "Ryder", "Rylan", "Ryle", "Ryley", "Rylie", "Ryman", "Ryoichi", "Ryozo", "Ryton", "Ryuichi", "",
													"Saben", "Sabir", "Sabola", "Sabre", "Sacha", "Sachchit", "Sacheverell", "Sachiel", "Sachin", "Sadi", "Sadik", "Sadurni", "Safak", "Safford", "Sagar", "Sage", "Sagiv", "Sahadev",
													"Sahale", "Sahara", "Sahen", "Sahib", "Sahnan", "Saidi", "Sakda", "Sakima", "Salah", "Salerio", "Salim", "Salisbury", "Salman", "Saloman", "Salomo", "Salomon", "Salter", "Salton", "Salvador",
													"Salvatore", "Sam", "Samien", "Samir", "Sammie", "Sammon", "Sammy", "Sampath", "Sampson", "Samson", "Samudra", "Samuel", "Sanat", "Sanborn", "Sancho", "Sandeep", "Sanders", "Sandie", "Sandler", "Sandon", "Sandor",
													"Sandy", "Sanford", "Sanjay", "Sanjeev", "Sanjog", "Sankara", "Sansom", "Sansone", "Santiago", "Santo", "Santon", "Santos", "Santosh", "Santoso", "Sapan", "Sarasvan", "Sarat", "Sargent", "Sarkis", "Sarngin", "Sarni", "Sarojin", "Sarosh", "Sasha", "Saswata", "Satayu", "Satruijt", "Saturnino",
													"Saturninus", "Satyen", "Saudeep", "Saul", "Saunak", "Saunders", "Saunderson", "Saurabh", "Saviero", "Saville", "Sawyer", "Sawyl", "Saxby", "Saxon", "Saxton", "Sayed", "Sayer", "Scarus", "Schuyler", "Scipio", "Scott", "Scully", "Seabert", "Seaborne", "Seabrook", "Sealey", "Seamus", "Sean", "Seanan", "Searle", "Seaton",
													"Sebastian", "Sebes", "Secundus", "Sedgewick", "Sedgley", "Seeley", "Seely", "Seff", "Sefton", "Seger", "Seif", "Seiichi", "Selby", "Seldon", "Seleucus", "Selig", "Selim", "Selwyn", "Semih", "Sempronius", "Semyon", "Senach", "Senajit", "Senan", "Sencer", "Senichi",
													"Sennett", "Senon", "Septimus", "Serafino", "Seraphim", "Serge", "Sergeant", "Sergent", "Sergio", "Sergius", "Servan", "Sesto", "Seth", "Setiawan", "Seton", "Seung", "Sevastian", "Severin", "Severino", "Severn", "Sevilin", "Seville", "Seward", "Sexton", "Sextus", "Seyed", "Seymour",
													"Seyton", "Sezni", "Shadwell", "Shafiq", "Shah", "Shahar", "Shailen", "Shailesh", "Shakar", "Shakir", "Shalabh", "Shalin", "Shallow", "Shalom", "Shaman", "Shamus", "Shanahan", "Shandy", "Shane", "Shankar", "Shanley",
													"Shannon", "Shantanu", "Sharad", "Sharif", "Sharma", "Shashi", "Shashwat", "Shaughan", "Shaun", "Shaw", "Shay", "Shea", "Sheehan", "Sheffield", "Shelby", "Sheldon", "Shelley", "Shen", "Shepherd", "Sher", "Sherborne", "Sheridan", "Sheridon",
													"Sherlock", "Sherman", "Sherwin", "Sherwood", "Shigekazu", "Shiloh", "Shima", "Shimon", "Shing", "Shinichi", "Shipley", "Shipton", "Shishir", "Shiv", "Shiva", "Shlomo", "Shmuel", "Shoichi", "Sholto",
													"Shomari", "Shrey", "Shuichi", "Shulamith", "Shunichi", "Shunnar", "Shvetank", "Shyam", "Shylock", "Siamak", "Siddartha", "Siddel", "Siddharth", "Sidell", "Sidney", "Siegbert", "Siegfried", "Sigebryht", "Sigfried", "Siggy", "Sigi",
													"Sigmund", "Sigurd", "Silas", "Siler", "Silvanus", "Silvester", "Silvio", "Silvius", "Simeon", "Similien", "Simon", "Simonides", "Simple", "Simpson", "Sinan", "Sinbad", "Sinclair", "Singh", "Sinjon", "Sinnett", "Sinnott", "Siva",
													"Sivan", "Siward", "Skeet", "Skelly", "Skelton", "Skene", "Skipp", "Skipper", "Skjold", "Sklaer", "Slade", "Slate", "Slender", "Slevin", "Sloan", "Sly", "Smedley", "Smith", "Snehal", "Snorre", "Snout", "Snowden",
													"Snug", "Socrates", "Sofronio", "Soham", "Sol", "Solan", "Solanio", "Solinus", "Solomon", "Solon", "Solt", "Solyom", "Soma", "Somerled", "Somerset", "Somerville", "Sonam", "Sonnagh", "Sonny", "Sophocles", "Soren", "Sorley",
													"Sorrell", "Soterios", "Southwell", "Spalding", "Sparke", "Speed", "Spence", "Spencer", "Spike", "Spiridon", "Squire", "Sridhar", "Srijan", "Srikant", "Srinath", "Srinivas", "Sriram", "Stack", "Stacy", "Staffan", "Stafford", "Stamford", "Stanbury",
													"Standen", "Standish", "Stanfield", "Stanford", "Stanhope", "Stanislaus", "Stanislav", "Stanislaw", "Stanko", "Stanley", "Stanton", "Stanwick", "Starbuck", "Starr", "Starveling", "Stavros", "Stedman", "Steele", "Stefan", "Stefanos", "Steffan", "Stein", "Sten", "Stenton", "Stephan", "Stephano", "Stephen",
													"Sterling", "Sterne", "Stert", "Steve", "Steven", "Stevenson", "Stewart", "Stig", "Stiles", "Stillman", "Stinson", "Stiofan", "Stockley", "Stockton", "Stoddard", "Stoke", "Stokley", "Storm", "Storr", "Stowe", "Stoyan", "Strahan", "Stratford", "Strato", "Stratton", "Strom", "Stroud", "Stu", "Stuart", "Studs", "Sturt", "Styles", "Subodh", "Sudarshan", "Sudesha",
													"Sudeva", "Sudhansu", "Sudhir", "Sudi", "Suffield", "Sugriva", "Sukarman", "Sukumar", "Sulaiman", "Suleiman", "Sulio", "Sullivan", "Sully", "Sulwyn", "Sumadhur", "Suman", "Sumantu", "Sumati", "Sumit", "Sumner", "Sun", "Sundara", "Sunil", "Surony", "Suresh", "Surya", "Sutcliffe", "Sutherland", "Sutton", "Suvrata", "Svein", "Sven",
													"Swagat", "Swain", "Swapnil", "Sweeney", "Sweeny", "Swindon", "Swinford", "Swithin", "Sycamore", "Sydenham", "Sykes", "Sylvain", "Sylvan", "Sylvester", "Symon", "Synclair", "Syrus", "Szabolcs", "Szalok", "Szemere", "Szervoc", "Szesco", "Szevor", "Szilord", "Szolot", "Szymon", "Szylve", "Taavi", "Tab", "Tabansi", "Tabari", "Tabb", "Tabor", "Tad", "Tadc",
													"Tadd", "Taddeo", "Tadi", "Taffy", "Taggart", "Tahir", "Tai", "Tailer", "Tailor", "Tait", "Tajo", "Takai", "Takoda", "Taksa", "Taksony", "Taku",
													"Talbot", "Talfryn", "Talib", "Taliesin", "Tallis", "Talman", "Talon", "Talorg", "Talos", "Tam", "Tama", "Tamas", "Tamer", "Tamir", "Tancred", "Tancredo", "Tane", "Tanek", "Taner", "Tangaroa",
													"Tangwyn", "Tanicus", "Tannar", "Tanner", "Tano", "Tapan", "Tapesh", "Tara", "Tarang", "Tarasios", "Tarcal", "Tardos", "Taree", "Tariq", "Tarjan", "Tarkan", "Tarn", "Taro", "Tarquin", "Tarrant", "Tarun", "Tas", "Tashi", "Tate", "Tathal",
													"Tathan", "Tatum", "Taurin", "Taurinus", "Taurus", "Tavis", "Tavish", "Tawhiri", "Taylor", "Teague", "Teal", "Tean", "Tearlach", "Tecer", "Tecwyn", "Ted", "Teddie", "Teddy", "Tee", "Tej", "Telford", "Telo", "Tem", "Teman", "Temani", "Templar",
													"Tenenan", "Tennyson", "Tenzin", "Tenzing", "Teodor", "Tercan", "Terence", "Terje", "Terrel", "Terrence", "Terrie", "Terro", "Terry", "Tetony", "Teulyddog", "Tewdwr", "Tex", "Tezer", "Thabit", "Thaddeaus", "Thaddeus", "Thai", "Thaliard", "Thaman",
													"Than", "Thane", "Thanos", "Thatcher", "Theobald", "Theobold", "Theodore", "Theodoric", "Theon", "Theophilus", "Theron", "Thersites", "Theseus", "Thibaud", "Thidias", "Thierry", "Thies", "Thijs", "Thomas", "Thor", "Thorald", "Thoralf",
													"Thorbjorn", "Thorburn", "Thord", "Thore", "Thorfinn", "Thorgeirr", "Thorgils", "Thorgrim", "Thorkell", "Thorleifr", "Thormund", "Thorne", "Thornley", "Thornton", "Thorpe", "Thorstein", "Thorulffr", "Thorvald", "Thorvid",
													"Thosa", "Thrandr", "Thurborn", "Thurio", "Thurlow", "Thurso", "Thurstan", "Thurston", "Tibald", "Tibalt", "Tiberius", "Tibold", "Tiernan", "Tierney", "Tihamar", "Tiki", "Tilak",
													"Tilford", "Tim", "Timeus", "Timoleon", "Timon", "Timor", "Timothy", "Timur", "Tinh", "Tipene", "Titus", "Titusz", "Tivadar", "Tivon", "Tobias", "Tobie", "Toby", "Tod", "Todd", "Toft", "Toker",
													"Tolga", "Tom", "Tomaj", "Tomas", "Tomasz", "Tome", "Tomi", "Tomkin", "Tommy", "Tomo", "Tong", "Tony", "Tor", "Tore", "Torin", "Tormey", "Tormod", "Torquil", "Torr", "Torrance", "Torsten",
													"Torvald", "Toste", "Tostig", "Touchstone", "Toussaint", "Tovi", "Townley", "Townsend", "Toyo", "Tracy", "Trahaearn", "Traherne", "Tran", "Tranio", "Tranter", "Travis", "Trefor", "Trefusis", "Trelawney", "Tremayne",
													"Tremeur", "Trent", "Trenus", "Tresco", "Trethowan", "Trevelyan", "Trevor", "Trey", "Trigve", "Trilby", "Trinculo", "Trinity", "Tripp", "Trisanu", "Tristan", "Tristen", "Tristram", "Troilus", "Trowbridge",
													"Troy", "Truman", "Tryggvi", "Trystan", "Tuart", "Tuathal", "Tubal", "Tucker", "Tudfwlch", "Tudi", "Tudor", "Tudur", "Tugdual", "Tujan", "Tuncer", "Tungyr", "Ture", "Turi", "Turiau", "Turner", "Turpin", "Tushar",
													"Tuvya", "Tuyen", "Twain", "Twyford", "Tyack", "Tybalt", "Tycho", "Tye", "Tyee", "Tyler", "Tymon", "Tynan", "Tyne", "Tyrek", "Tyrol", "Tyrone", "Tyrus", "Tyson", "Tytus", "Tzuriel",
													"Uba", "Ubul", "Udeh", "Udell", "Udit", "Udo", "Udolf", "Uehudah", "Ugo", "Ugod", "Ugor", "Ugur", "Uilleam", "Uisdean", "Uland", "Ulbrecht", "Ulf", "Ulffr", "Ulfred", "Ulmer", "Ulprus", "Ulrich", "Ultan",
													"Ulucan", "Ulysses", "Umar", "Umberto", "Unai", "Unni", "Unwin", "Upen", "Upendra", "Upor", "Upravda", "Upton", "Upwood", "Urban", "Uren", "Uri", "Uriah", "Urie", "Uriel", "Urien", "Urjavaha", "Uros", "Ursel", "Urson",
													"Urvan", "Usamah", "Ushnisha", "Usko", "Usman", "Utah", "Utt", "Uttam", "Uttanka", "Utz", "Uwain", "Uwan", "Uwe", "Uxio", "Uyeda", "Uzi", "Uzor", "Uzziah", "Vachel", "Vaclav",
													"Vadim", "Vahe", "Vaibhav", "Vail", "Vairaja", "Valdemar", "Valentin", "Valentine", "Valentino", "Valeray", "Valerian", "Vallis", "Valter", "Vamana", "Van", "Vance", "Vane",
													"Vaninadh", "Vanya", "Varad", "Varden", "Varian", "Varick", "Variya", "Varkony", "Varocher", "Varrius", "Varsony", "Vartan", "Varun", "Varuna", "Vasant", "Vasava", "Vasilios",
													"Vasily", "Vasu", "Vasudev", "Vasudeva", "Vasuman", "Vaughan", "Vavrin", "Vavrinec", "Vayk", "Vazsony", "Vedanga", "Vedmundr", "Veer", "Veit", "Vekoslav", "Vencel", "Vencentio", "Venec", "Venn",
													"Ventidius", "Vere", "Vered", "Verges", "Verner", "Vernon", "Verrell", "Viau", "Victor", "Vid", "Vidal", "Vidor", "Vidvan", "Vidya", "Vijay", "Vikas", "Vikram", "Vikrant", "Viktor", "Vilem", "Vilhehn", "Viljalmr", "Vilmos",
													"Vimal", "Vinay", "Vince", "Vincent", "Vincentio", "Vineet", "Vinnie", "Vinny", "Vinod", "Vinson", "Vipin", "Vipul", "Viraj", "Virasana", "Virat", "Virgil", "Visant", "Vishal", "Vishnu", "Visvajit", "Visvakarman",
													"Visvayu", "Viswanath", "Vitale", "Vitoz", "Vito", "Vittore", "Vittorio", "Vitus", "Vivatma", "Vivek", "Vivian", "Vladilen", "Vladimir", "Vladislav", "Volf", "Volker", "Volney", "Voltimand", "Vortigern",
													"Voteporix", "Vougay", "Vyasa", "Vyvyan", "Wade", "Wagner", "Wahib", "Wahnond", "Wain", "Waine", "Wainwright", "Waite", "Wakefield", "Wakeman", "Walby", "Walchelim", "Waldemar", "Walden", "Waldo", "Walenty", "Waleran", "Walford", "Walid",
													"Walker", "Wallace", "Walmer", "Walpole", "Walsh", "Walter", "Walton", "Walwyn", "Waman", "Wang", "Warburton", "Ward", "Wardell", "Warfield", "Warley", "Warmund", "Warner", "Warra", "Warrain", "Warren", "Warrigal", "Warrun", "Warton", "Warwick", "Waseem", "Washington", "Wasim", "Wassily", "Watkin", "Watson", "Waverley", "Waverly", "Wayde", "Wayland", "Wayne", "Webb",
													"Webster", "Welby", "Welch", "Welcome", "Weldon", "Welford", "Wellington", "Wells", "Welsh", "Wen", "Wenceslas", "Wendell", "Wendron", "Wenlock", "Wentworth", "Werner", "Wesley", "West", "Weston", "Westwood", "Wetherby", "Weylin", "Weymouth", "Wheatley", "Wheaton", "Wheeler", "Whetu", "Whit", "Whitby", "Whitcombe", "Whitfield", "Whitford", "Whitley",
													"Whitmore", "Whitney", "Whittaker", "Wickham", "Wid", "Wieslav", "Wihtred", "Wilbur", "Wiley", "Wilford", "Wilfred", "Wilkes", "Wilkie", "Will", "Willard", "William", "Willis", "Willoughby", "Wilmer", "Wilmot", "Wilson", "Wilton", "Wim", "Winchester", "Windsor",
													"Winog", "Winslow", "Winston", "Winter", "Winthrop", "Winton", "Wirrin", "Wistan", "Witton", "Wolf", "Wolfe", "Wolfgang", "Wolfram", "Wolter", "Woodburn", "Woodley", "Woodrow", "Woodward", "Woody", "Woorak", "Woorin",
													"Worcester", "Wren", "Wright", "Wulfhere", "Wulfnoth", "Wyatt", "Wyber", "Wyburn", "Wye", "Wykeham", "Wylie", "Wyman", "Wyndam", "Wyndham", "Wynford", "Wynn", "Wynston", "Wynton", "Wyome",
													"Wystan", "Xan", "Xanthus", "Xanti", "Xavier", "Xenophon", "Xenos", "Xerxes", "Xiao", "Ximen", "Ximenes", "Ximens", "Ximun", "Xurxo","Xylon", "Yadon", "Yael", "Yahto", "Yakecan", "Yakov", "Yale",
													"Yan", "Yancy", "Yanis", "Yannick", "Yannis", "Yaphet", "Yardley", "Yarin", "Yarn", "Yarran", "Yasar", "Yash", "Yashodhar", "Yashovarman", "Yashpal", "Yasir", "Yasuo", "Yates", "Yazid", "Yefrem", "Yehuda",
													"Yehudi", "Yener", "Yered", "Yerik", "Yervant", "Yeshaya", "Yeshe", "Yestin", "Yevgeni", "Yigael", "Yigit", "Yileen", "Yitzaak", "Yitzak", "Yngvar", "Ynyr", "Yobachi", "Yoel", "Yogendra", "Yogesh", "Yogi",
													"Yona", "Yong", "Yoram", "Yorick", "York", "Yosef", "Yoshifumi", "Yoshimitsu", "Yoshiyuki", "Ysgarran", "Yuan", "Yudhajit", "Yuka", "Yukio", "Yul", "Yule", "Yuma",
													"Yuri", "Yusuf", "Yutaka", "Yves", "Zabulon", "Zaccheo", "Zachariah", "Zacharias", "Zachary", "Zadok", "Zador", "Zafar", "Zafer", "Zagger", "Zagon", "Zahin", "Zahir", "Zahneny", "Zahur",
													"Zaid", "Zaide", "Zajzon", "Zakai", "Zaki", "Zalen", "Zale", "Zalman", "Zamir", "Zamor", "Zander", "Zane", "Zanebono", "Zani", "Zaniel", "Zanipolo",
													"Zann", "Zanobi", "Zarend", "Zared", "Zarek", "Zavier", "Zayden", "Zazu", "Zbigniew", "Zdenek", "Zebadiah", "Zebedeo", "Zebulon", "Zebulun", "Zechariah", "Zedekiah", "Zeeman", "Zefirino",
													"Zeke", "Zeki", "Zeko", "Zelig", "Zelipe", "Zelman", "Zelotes", "Zenas", "Zennor", "Zeno", "Zenoa", "Zenobio", "Zenon", "Zenos", "Zephan", "Zephaniah", "Zeren", "Zerind", "Zero",
													"Zeroun", "Zetany", "Zeth", "Zeus", "Zev", "Zia", "Ziff", "Ziggy", "Zigmond", "Zigmund", "Zion", "Zircon", "Ziv", "Ziven", "Zoard", "Zobor", "Zoello", "Zoilo", "Zoland", "Zoltan", "Zombor",
													"Zoran", "Zoroaster", "Zorro", "Zosimo", "Zotico", "Zowie", "Zsigmond", "Zsolt", "Zubin", "Zuriel", "Zurl" };

	/// <summary>
	/// First names used when the sex is Female, and the first half of the combined pool used for
	/// every other non-Male sex. TryMakePiratey may reshape a name from here. Its suffix rules test
	/// lowercase endings, so most of its rules fire only on particular endings, such as a final "n"
	/// becoming "m".
	/// </summary>
	private static string[] m_femaleNames = { "Aaliyah", "Aasia", "Aba", "Abbey", "Abbie", "Abby", "Abelia", "Abella", "Abeo", "Abey", "Abha", "Abhilasha",
													"Abia", "Abigail", "Abijah", "Abilene", "Abina", "Abiona", "Abir", "Abira", "Abra", "Abrianna", "Abrienda", "Acacia",
													"Acadia", "Acanit", "Acantha", "Accalia", "Acedia", "Achal", "Achazia", "Achen", "Achilla", "Achit", "Achlys", "Ada",
													"Adabelle", "Adah", "Adalgisa", "Adalia", "Adama", "Adamina", "Adamma", "Adana", "Adar", "Adara", "Addi", "Addie", "Addisyn", "Addy",
													"Adela", "Adelaide", "Adele", "Adelicia", "Adelina", "Adelinda", "Adeline", "Adelle", "Adelpha", "Ademia", "Aden", "Adena",
													"Adeola", "Aderes", "Aderyn", "Adesina", "Adhira", "Adiba", "Adie", "Adiel", "Adila", "Adima", "Adina", "Adishree",
													"Aditi", "Adiva", "Adolfina", "Adolpha", "Adona", "Adoncia", "Adonia", "Adora", "Adorabelle", "Adorna", "Adriana", "Adriano",
													"Adrienne", "Aegea", "Aemilia", "Aeryn", "Affrica", "Afina", "Afra", "Afraima", "Afric", "Africa", "Afton", "Agape",
													"Agate", "Agatha", "Aggie", "Aglaia", "Agnes", "Agneta", "Ahava", "Ahimsa", "Ahnada", "Ahneta", "Ahuva", "Ai",
													"Aida", "Aidan", "Aide", "Aideen", "Aiesha", "Aijah", "Aiko", "Aila", "Aileen", "Ailis", "Ailish", "Ailsa",
													"Aimee", "Ain", "Aina", "Aine", "Aingeal", "Ainhoa", "Ainsley", "Aintzane", "Airlia", "Aisha", "Aisling", "Aislinn",
													"Aissa", "Aithne", "Aiyana", "Aja", "Ajay", "Akaisha", "Akako", "Akala", "Akana", "Akanke", "Akanksha", "Akasma",
													"Akela", "Akila", "Akilah", "Akili", "Akilina", "Akina", "Akriti", "Aksana", "Akshita", "Akuti", "Alaine", "Alake",
													"Alala", "Alameda", "Alana", "Alani", "Alankrita", "Alanna", "Alaqua", "Alarice", "Alastrina", "Alatea", "Alavda", "Alazne",
													"Alba", "Alberta", "Albina", "Albinka", "Alcina", "Alda", "Aldabella", "Aldara", "Aldea", "Aldercy", "Aldonza", "Aldora",
													"Alejandra", "Aleka", "Aleksandra", "Aleksia", "Alena", "Aleshanee", "Alessa", "Alessandra", "Alesti", "Aleta", "Alethea", "Alex",
													"Alexa", "Alexandra", "Alexandria", "Alexavia", "Alexia", "Alexina", "Alexis", "Alfonsa", "Alfreda", "Algerine", "Ali", "Alia",
													"Alice", "Alicia", "Alida", "Alike", "Alima", "Alina", "Aline", "Alinga", "Alisa", "Alisha", "Alison", "Alissa",
													"Alita", "Alithia", "Aliya", "Aliz", "Aliza", "Alize", "Alka", "Alkina", "Alkira", "Allayna", "Allegra", "Allene",
													"Allie", "Allirea", "Allison", "Allora", "Allunga", "Allyson", "Alma", "Almeda", "Almedha", "Almira", "Alodia", "Alodie",
													"Aloha", "Alohi", "Alona", "Alonsa", "Alonza", "Alouetta", "Aloysia", "Alpa", "Alpha", "Alta", "Altair", "Althea",
													"Altheda", "Alula", "Aluma", "Alumit", "Alva", "Alvina", "Alvira", "Alvita", "Alyna", "Alysa", "Alysia", "Alyson",
													"Alyssa", "Alzena", "Ama", "Amabel", "Amadea", "Amadi", "Amadika", "Amadis", "Amadora", "Amaia", "Amala", "Amalie",
													"Amana", "Amanda", "Amandeep", "Amandine", "Amandla", "Amani", "Amara", "Amarante", "Amaranth", "Amarina", "Amaris", "Amaryllis",
													"Amata", "Amaya", "Amazonia", "Ambar", "Amber", "Amberjill", "Amberley", "Ambika", "Ambra", "Ambria", "Ambrosine", "Amdis",
													"Ameerah", "Amelia", "Amelinda", "Amena", "Ames", "Amethyst", "Ami", "Amice", "Amina", "Aminta", "Amira", "Amisha",
													"Amissa", "Amita", "Amitola", "Amity", "Amoke", "Amorina", "Amorita", "Amrita", "Amy", "An", "Ana", "Anabelle",
													"Anahid", "Anais", "Anamika", "Anan", "Anana", "Ananda", "Anani", "Anar", "Anastasia", "Anata", "Anatola", "Anaya",
													"Anca", "Ancelin", "Anchoret", "Ancika", "Ancilla", "Andea", "Andie", "Andras", "Andraya", "Andrea", "Andreana", "Andria",
													"Andromache", "Andromeda", "Andy", "Aneira", "Anemone", "Aneya", "Anezka", "Angela", "Angelica", "Angeni", "Angevin", "Angharad",
													"Angwen", "Aniela", "Anika", "Anila", "Anisa", "Anita", "Anitra", "Anja", "Anjali", "Anjana", "Anka", "Ankareeda",
													"Anke", "Ankita", "Ann", "Ann-Margret", "Anna", "Annabel", "Annabeth", "Annalise", "Annalynn", "Annamaria", "Annapurna", "Annata",
													"Anne", "Anneliese", "Annette", "Annice", "Annika", "Anninka", "Annissa", "Annora", "Annunziata", "Anona", "Anoush", "Anselma",
													"Anshu", "Anstice", "Anteia", "Anthea", "Antigone", "Antionette", "Antje", "Antoinette", "Antonia", "Antonie", "Anupama", "Anuradha",
													"Anusia", "Anusree", "Anvita", "Anya", "Anzu", "Aolani", "Apanie", "Apara", "Aparajita", "Aparna", "Aphra", "Aphrodite",
													"Apirka", "Apolline", "Apollonia", "Aponi", "April", "Aqua", "Aquamarine", "Aquaria", "Aquene", "Arabella", "Arabelle", "Araceli",
													"Arachne", "Araluen", "Araminta", "Arashel", "Araxie", "Arcadia", "Arda", "Ardath", "Ardelia", "Ardelle", "Arden", "Ardere",
													"Ardine", "Ardis", "Arella", "Areta", "Aretha", "Aretina", "Arezou", "Argenta", "Aria", "Ariadne", "Ariana", "Ariane",
													"Aricia", "Ariella", "Arielle", "Ariene", "Arika", "Arilda", "Arinya", "Arista", "Ariza", "Arlene", "Arlette", "Arlynda",
													"Armada", "Armelle", "Armilla", "Armina", "Armorel", "Armynel", "Arnalda", "Arnisha", "Arnurna", "Aroha", "Arora", "Arran",
													"Artemis", "Artemisia", "Arti", "Aruna", "Arushi", "Arva", "Arziki", "Asa", "Asella", "Asenette", "Asenka", "Asha",
													"Ashamed", "Ashima", "Ashira", "Ashleigh", "Ashley", "Ashling", "Ashrita", "Asia", "Asisa", "Askini", "Asmara", "Asmita",
													"Aspasia", "Aspen", "Assunta", "Asta", "Aster", "Astera", "Astra", "Astrea", "Astrid", "Atalanta", "Atara", "Atarah",
													"Athalia", "Athanasia", "Athela", "Athena", "Atifa", "Atin", "Atiya", "Atlanta", "Atmaja", "Aubina", "Aubine", "Audlin",
													"Audora", "Audrey", "Audun", "Augusta", "Aundy", "Aura", "Aure", "Aurelia", "Aurkene", "Aurora", "Ausiana", "Autumn",
													"Ava", "Avalon", "Avani", "Avanti", "Avantika", "Avara", "Avasa", "Avel", "Aveline", "Avena", "Aveolela", "Avera",
													"Averah", "Averil", "Avery", "Avice", "Avis", "Aviva", "Avoca", "Avril", "Awsta", "Awusi", "Axelia", "Axelle",
													"Ayala", "Ayame", "Ayasha", "Ayelin", "Ayesha", "Ayiana", "Ayita", "Ayla", "Aylwen", "Ayme", "Ayse", "Ayseg?l",
													"Ayushi", "Ayushmati", "Azadeh", "Azalea", "Azalia", "Azaria", "Azarni", "Aziza", "Azland", "Azra", "Azrael", "Azura",
													"Baako", "Babette", "Bacia", "Bageshwari", "Baji", "Baka", "Bakana", "Bakarne", "Bala", "Balbina",
													"Bambalina", "Bambi", "Banan", "Bansari", "Bara", "Barakah", "Barb", "Barbara", "Barbie", "Bari", "Barika", "Barina",
													"Barnadine", "Barretta", "Basha", "Basia", "Basilia", "Basimah", "Bates", "Bathilde", "Bathsheba", "Batyah", "Bayo", "Beata",
													"Beatrice", "Beatriz", "Beau", "Bebe", "Beccalynn", "Beckie", "Becky", "Beda", "Bedelia", "Bega", "Begonia", "Behira",
													"Bel", "Bela", "Belda", "Belicia", "Belina", "Belinda", "Belita", "Belladonna", "Bellanca", "Belle", "Bellona", "Belva",
													"Belvia", "Benedicta", "Benilda", "Benita", "Benquasha", "Benta", "Beranger", "Berdine", "Berenice", "Berit", "Bernadette", "Bernadine",
													"Bernia", "Bernice", "Bernina", "Berry", "Berta", "Bertana", "Bertha", "Berthilda", "Berwyn", "Beryan", "Beryl", "Bess",
													"Bessie", "Bessy", "Beta", "Beth", "Bethan", "Bethany", "Bethel", "Bethesda", "Bethia", "Bethshaya", "Betrys", "Betsey",
													"Betsy", "Bette", "Bettie", "Bettina", "Betty", "Beulah", "Beverley", "Beverly", "Bevin", "Bharati", "Bhavya", "Bhayana",
													"Bhoomi", "Bian", "Bianca", "Bibi", "Biddy", "Bijal", "Billie", "Bina", "Binda", "Bindiya", "Binty", "Birdie",
													"Birget", "Birgit", "Birgitta", "Birgitte", "Birkita", "Blaine", "Blair", "Blaise", "Blake", "Blanche", "Blanda", "Blaze",
													"Blenda", "Blinda", "Blinn", "Bliss", "Blodwen", "Blondelle", "Blossom", "Bluma", "Bly", "Blythe", "Bo", "Bo-Bae",
													"Boa", "Bobbi", "Bobbie", "Bobby", "Bodil", "Bohdana", "Bona", "Bonita", "Bonnie", "Bonny", "Borgny", "Boronia",
													"Bracha", "Brandee", "Brandi", "Brandie", "Brandy", "Branka", "Branwen", "Breda", "Bree", "Brenda", "Brenna", "Bretta",
													"Briallen", "Briana", "Brianna", "Brianne", "Briar", "Bridget", "Bridgit", "Brie", "Brier", "Brietta", "Brigit", "Brigitte",
													"Brilynn", "Brina", "Briony", "Brit", "Britany", "Brites", "Britt", "Brittania", "Brittany", "Brittnee", "Brodie", "Bron",
													"Brona", "Bronnen", "Bronte", "Bronwen", "Bronwyn", "Bronya", "Brook", "Brooke", "Bruna", "Brunella", "Brunhilde", "Bryanne",
													"Brygid", "Brygida", "Bryher", "Bryn", "Bryna", "Bryony", "Brysen", "Buena", "Buffy", "Bunny", "Bunty", "Burdette",
													"Burilda", "Buttercup", "Butterfly", "Cade", "Cadee", "Cadence", "Cadrian", "Caelyn", "Cai", "Cailey", "Cailin", "Caimile",
													"Cairine", "Cairistiona", "Cait", "Caitlin", "Caitlyn", "Caitrin", "Caja", "Cala", "Calandra", "Calantha", "Caledonia", "Calendre",
													"Caley", "Calida", "Calista", "Calix", "Calixte", "Calla", "Callan", "Callia", "Callidora", "Calliope", "Callista", "Callisto",
													"Caltha", "Calypso", "Cam", "Cambria", "Camelai", "Camellia", "Cameo", "Camilla", "Camille", "Camira", "Canace", "Candace",
													"Candice", "Candida", "Candide", "Candie", "Candra", "Candy", "Cantara", "Caoimhe", "Capri", "Caprice", "Cara", "Caragh",
													"Carajean", "Caralee", "Caralyn", "Cardinia", "Caren", "Carensa", "Carenza", "Caresse", "Carew", "Carey", "Carha", "Cari",
													"Carin", "Carina", "Carine", "Carissa", "Carla", "Carleigh", "Carlen", "Carley", "Carlie", "Carlin", "Carlina", "Carling",
													"Carlota", "Carlotta", "Carly", "Carmel", "Carmela", "Carmelita", "Carmen", "Carmine", "Carmita", "Carna", "Carnation", "Carnelian",
													"Carol", "Carolena", "Caroline", "Carolyn", "Caron", "Carreen", "Carrie", "Carrieann", "Carrigan", "Carrington", "Carryl", "Cary",
													"Caryn", "Carys", "Cascadia", "Casey", "Casilda", "Casondra", "Cassandra", "Cassia", "Cassiel", "Casta", "Castalia", "Catalin",
													"Catalina", "Catalonia", "Catarina", "Catava", "Caterina", "Cathay", "Cathee", "Catherine", "Cathie", "Cathleen", "Cathlene", "Cathy",
													"Catrin", "Catriona", "Cauvery", "Cayla", "Cayleigh", "Ceana", "Cecania", "Cecia", "Cecile", "Cecilia", "Cecily", "Ceinwen",
													"Celandia", "Celandine", "Celena", "Celene", "Celeste", "Celestyn", "Celia", "Celie", "Celina", "Celine", "Cerdwin", "Cerelia",
													"Ceres", "Ceridwen", "Cerise", "Chaitaly", "Chaitra", "Chalsie", "Chana", "Chanah", "Chance", "Chandani", "Chandi", "Chandra", "Chane",
													"Chanel", "Chantal", "Chantel", "Charis", "Charisma", "Charissa", "Charisse", "Charity", "Charla", "Charlee", "Charleen", "Charleigh",
													"Charlene", "Charline", "Charlot", "Charlotte", "Charmaine", "Charmian", "Charo", "Charu", "Chastity", "Chavi", "Chay", "Chaya",
													"Chaylen", "Chelle", "Chelsa", "Chelsea", "Chelsi", "Chelsia", "Chenoa", "Cher", "Cheri", "Cherie", "Cherilyn", "Cherise",
													"Cherish", "Cherlin", "Cherry", "Cheryl", "Chesna", "Chevonne", "Chhavvi", "Chhaya", "Chiara", "Chika", "Chilali", "Chimalis",
													"Chipo", "Chiquita", "Chitra", "Chitrangda", "Chizu", "Chloe", "Chloris", "Cho", "Choden", "Chow", "Chrissy", "Christa",
													"Christabel", "Christal", "Christea", "Christel", "Christelle", "Christian", "Christiana", "Christie", "Christina", "Christine", "Christmas", "Christy",
													"Chruse", "Chrysantha", "Chrysilla", "Chyou", "Ciannait", "Ciar", "Ciara", "Cicely", "Cicily", "Cilla", "Cinderella", "Cindy",
													"Cindylou", "Cinnabar", "Cinnamon", "Circe", "Cirea", "Cissy", "Claiborne", "Claire", "Clara", "Clarabelle", "Clare", "Clarice",
													"Clarinda", "Clarine", "Clarissa", "Claudia", "Clematis", "Clemence", "Clementine", "Cleo", "Cleomenes", "Cleopatra", "Cleta", "Cleva",
													"Cliantha", "Clio", "Clodagh", "Clodia", "Clorinda", "Cloris", "Clotilda", "Clove", "Clover", "Clymene", "Cochiti", "Cody",
													"Colenso", "Colette", "Colleen", "Colletta", "Collette", "Columba", "Columbia", "Columbine", "Concepcion", "Concordia", "Conncetta", "Connie",
													"Constance", "Consuela", "Consuelo", "Coorah", "Cora", "Corabelle", "Coral", "Coralia", "Coralie", "Corazon", "Corbin", "Cordelia",
													"Coreen", "Corentine", "Corey", "Corin", "Corina", "Corinda", "Corine", "Corinna", "Corinne", "Corliss", "Cornelia", "Cornelian",
													"Corona", "Corowa", "Corrine", "Cory", "Cosette", "Cosima", "Cossette", "Courtney", "Crescent", "Cressida", "Crisiant", "Crispina",
													"Cristin", "Cristina", "Cristine", "Cristiona", "Cristy", "Crystal", "Curissa", "Cuyler", "Cybele", "Cybil", "Cybill", "Cynara",
													"Cyndi", "Cynere", "Cynthia", "Cypriana", "Cyprien", "Cyrena", "Cyrene", "Cyrilla", "Cytheria", "Cyzarine", "Daba", "Dabria",
													"Dacey", "Dacia", "Dacio", "Dade", "Dae", "Daffodil", "Dagmar", "Dagna", "Dagny", "Dahlia", "Dai", "Daisy",
													"Dakin", "Daksha", "Dale", "Dalia", "Dalila", "Dallas", "Damalis", "Damara", "Damaris", "Dame", "Damiana", "Damini",
													"Damita", "Damosel", "Dana", "Danae", "Dani", "Danica", "Daniela", "Danielle", "Danika", "Dannell", "Danniell", "Danu",
													"Danuta", "Daphne", "Dara", "Daralis", "Daray", "Darby", "Darcie", "Daria", "Darinka", "Darlene", "Darra", "Darrelle",
													"Darrene", "Darri", "Dasha", "Davan", "Davida", "Davina", "Davine", "Dawa", "Dawn", "Daya", "Dayla", "Dayle",
													"Deana", "Deanna", "Deanne", "Debbie", "Debby", "Deborah", "Debra", "Dechen", "Decima", "Dee", "Deena", "Deepali",
													"Deepika", "Deepti", "Deeta", "Deianira", "Deidra", "Deiene", "Deion", "Deiondre", "Deirdre", "Deja", "Delanna", "Delbin",
													"Delcine", "Delfina", "Delia", "Delicia", "Delila", "Delilah", "Dell", "Della", "Delma", "Delphine", "Delta", "Delvene",
													"Delvine", "Delwyn", "Delyth", "Dembe", "Demelza", "Demetria", "Demi", "Dena", "Denise", "Dep", "Derica", "Derryth",
													"Dervla", "Desana", "Desdemona", "Desiree", "Desma", "Despina", "Desta", "Destinee", "Destry", "Deva", "Devaki", "Devi",
													"Devika", "Devnet", "Devona", "Devora", "Devorah", "Devore", "Dextra", "Dharmista", "Diamanta", "Diana", "Diane", "Dianne",
													"Diantha", "Dianthe", "Diarria", "Dido", "Didrika", "Diella", "Dierdre", "Dietlinde", "Dieuwertje", "Diki", "Dikranouhi", "Dilek",
													"Dillian", "Dilys", "Dimity", "Dina", "Dinah", "Dione", "Dionne", "Dionyza", "Dirran", "Disa", "Dita", "Diva",
													"Divya", "Dixie", "Dobrila", "Dodie", "Doe", "Dohna", "Dolkar", "Dollie", "Dolly", "Dolores", "Dominga", "Dominica",
													"Dominique", "Donalda", "Donata", "Doneen", "Donella", "Donelle", "Donla", "Donna", "Dooriya", "Dora", "Dorcas", "Dore",
													"Doreen", "Doria", "Dorinda", "Doris", "Dorota", "Dorothea", "Dorothy", "Dot", "Dotty", "Douce", "Dova", "Dreama",
													"Drew", "Drina", "Drisana", "Dristi", "Druella", "Drusilla", "Druti", "Duana", "Duena", "Dulce", "Dulcea", "Dulcie",
													"Dulcina", "Dulcinea", "Durga", "Dusana", "Dusty", "Dyan", "Dyana", "Dyani", "Dyanne", "Dymphna", "Dyna", "Dysis",
													"Dysthe", "Eartha", "Easter", "Ebba", "Ebere", "Eberta", "Ebony", "Ebrel", "Echo", "Eda", "Edalene", "Edaline",
													"Edana", "Edda", "Edeline", "Eden", "Edena", "Edeva", "Edina", "Edith", "Edlyn", "Edme", "Edmonda", "Edna",
													"Edolie", "Edrea", "Edria", "Edwerdina", "Edwina", "Edythe", "Eerin", "Effie", "Effy", "Efia", "Efrosini", "Efterpi",
													"Egeria", "Eglantine", "Eiddwen", "Eileen", "Eilis", "Eir", "Eira", "Eireen", "Eirena", "Eirene", "Eirian", "Eirwen",
													"Eithne", "Ekala", "Ekaterina", "Ekta", "Ela", "Elaine", "Elana", "Elanora", "Elata", "Elberta", "Elbertina", "Elbertine",
													"Elda", "Eldora", "Eleanor", "Electra", "Elena", "Eleni", "Elenna", "Eleora", "Elephteria", "Eleri", "Elexus", "Elfreda",
													"Elga", "Eliane", "Elida", "Elie", "Elina", "Elinor", "Elinore", "Eliora", "Elisa", "Elisabeth", "Elise", "Elisha",
													"Eliska", "Elissa", "Elita", "Elizabeth", "Elke", "Ella", "Ellamay", "Elle", "Ellema", "Ellen", "Elli", "Ellice",
													"Ellie", "Ellin", "Ellinor", "Elly", "Elma", "Elmas", "Elmira", "Elodia", "Elodie", "Eloise", "Elouera", "Elrica",
													"Elsa", "Else", "Elsie", "Elspeth", "Eluned", "Elvan", "Elvina", "Elvira", "Elysa", "Elyse", "Elyshia", "Elysia",
													"Elyssa", "Elzira", "Ema", "Emalia", "Emanuel", "Emanuela", "Emanuele", "Ember", "Emelda", "Emelia", "Emer", "Emerald",
													"Emilia", "Emilie", "Emily", "Emina", "Emma", "Emmanuel", "Emmanuelle", "Emmet", "Emmett", "Emmuna", "Emmylou", "Emogen",
													"Emogene", "Ena", "Enda", "Endocia", "Endora", "Engelberta", "Engracia", "Enid", "Ennor", "Enola", "Enora", "Enrica",
													"Enya", "Enye", "Enys", "Eranthe", "Erasma", "Erena", "Erene", "Erianthe", "Erica", "Erika", "Erin", "Eris",
													"Erlina", "Erline", "Erma", "Ermine", "Ernestine", "Erwina", "Eryn", "Erzsebet", "Eskarne", "Esme", "Esmeralda", "Esmerelda",
													"Esperance", "Esperanza", "Esta", "Estefania", "Estelle", "Ester", "Esther", "Etain", "Etana", "Etania", "Eternity", "Ethel",
													"Ethelda", "Etienette", "Etsu", "Etta", "Ettie", "Euclea", "Eudocia", "Eudocie", "Eudora", "Eugenia", "Eulalia", "Euna",
													"Eunice", "Euphemia", "Euphrasia", "Euphrosyne", "Eurwen", "Eurydice", "Eustacia", "Eva", "Evadine", "Evadne", "Evana", "Evangelia",
													"Evangeline", "Evania", "Evanthe", "Eve", "Evelina", "Evelyn", "Everild", "Everilda", "Evette", "Evie", "Evita", "Evonne",
													"Ewa", "Eyota", "Fabia", "Fabiana", "Fabienne", "Fabiola", "Fabrianne", "Fadila", "Fae", "Faiga", "Faina", "Fainche",
													"Faine", "Fairlee", "Fairley", "Fairuza", "Faith", "Faiza", "Faizah", "Fala", "Falda", "Falguni", "Fallon", "Fanchon",
													"Fannie", "Fanny", "Fantasia", "Fantine", "Farah", "Farfalla", "Farica", "Farida", "Fariishta", "Farika", "Farley", "Farrah",
													"Fascienne", "Fatima", "Fatin", "Faustine", "Fawn", "Fawne", "Fay", "Faye", "Fayina", "Faylinn", "Fayme", "Fayna",
													"Fayne", "Fayre", "Felcia", "Felda", "Felice", "Felicia", "Felicite", "Felicity", "Felipa", "Femi", "Fenella", "Fennella",
													"Feodora", "Fern", "Fernanda", "Feronia", "Fidela", "Fidelia", "Fidelima", "Fifi", "Filberta", "Filbertha", "Filippa", "Filomena",
													"Filomene", "Findabhair", "Finola", "Finvarra", "Fiona", "Fionavar", "Fionn", "Fionola", "Fiorella", "Fiorenza", "Firaki", "Flanna",
													"Flavia", "Fleta", "Fleur", "Flo", "Flora", "Floramaria", "Florence", "Floria", "Floriane", "Florizel", "Flos", "Flower",
													"Floy", "Fola", "Fonda", "Fortuna", "Fosetta", "Fotini", "Fran", "Frances", "Francisca", "Freda", "Frederica", "Frederika",
													"Fredrica", "Freya", "Freyde", "Frida", "Frieda", "Fritzi", "Fronde", "Fruma", "Fuensanta", "Fujita", "Fulvia", "Fuscienne",
													"Gabby", "Gabi", "Gabriel", "Gabriela", "Gabriella", "Gabrielle", "Gaby", "Gadar", "Gae", "Gaea", "Gai", "Gaia",
													"Gail", "Gainell", "Gaines", "Gajendra", "Gala", "Galatea", "Gale", "Galen", "Galena", "Gali", "Galia", "Galiena",
													"Galina", "Galya", "Gana", "Ganesa", "Gardenia", "Gargi", "Garland", "Garnet", "Gauri", "Gavrila", "Gay", "Gayatri",
													"Gaye", "Gayle", "Gayleen", "Gaylene", "Gaynor", "Gazelle", "Gebriele", "Gedala", "Gelasia", "Gelsey", "Gemina", "Gemma",
													"Gena", "Gene", "Genesia", "Genesis", "Genette", "Geneva", "Genevieve", "Genie", "Genista", "Genji", "Genna", "Gennifer",
													"Genny", "Georgette", "Georgia", "Georgina", "Geraldine", "Geranium", "Gerarda", "Gerda", "Gerlinde", "Germaine", "Gerry", "Gertrude",
													"Geva", "Ghada", "Ghera", "Ghislain", "Ghislaine", "Ghita", "Giacinta", "Gianina", "Gianna", "Gigi", "Gil", "Gilana",
													"Gilberta", "Gilda", "Gilen", "Gili", "Gillian", "Gin", "Gina", "Ginette", "Ginevra", "Ginger", "Ginny", "Giorgetta",
													"Giorgia", "Giorgio", "Giovanna", "Girija", "Gisela", "Giselle", "Gita", "Gitana", "Gitanjali", "Githa", "Gitika", "Giulia",
													"Giulietta", "Giuseppina", "Gizane", "Gladys", "Gleda", "Glen", "Glenda", "Glenna", "Glennis", "Glenys", "Glora", "Gloria",
													"Glynis", "Glynnis", "Godiva", "Goldie", "Goneril", "Gordana", "Gotzone", "Grace", "Gracie", "Graeae", "Grania", "Grear",
													"Greer", "Gregoria", "Greta", "Gretchen", "Grete", "Gretel", "Grette", "Grier", "Griselda", "Gryffyn", "Guadalupe", "Guan-yin",
													"Guda", "Guddu", "Gudrun", "Guenevere", "Guida", "Guinevere", "Gulara", "Gunda", "Gunnhild", "Gurley", "Guyra", "Gwen",
													"Gwendolen", "Gwendolyn", "Gwenhyvar", "Gwennap", "Gwyn", "Gwyneth", "G?lay", "Gymea", "Gypsy", "Gytha", "Ha-Neul", "Habiba",
													"Habika", "Hadara", "Hadassa", "Hadassah", "Hadil", "Hadiya", "Hadria", "Hadya", "Hafwen", "Hagar", "Haidee", "Haifa",
													"Haimi", "Haja", "Hala", "Halcyone", "Haldana", "Haldis", "Haleigha", "Haley", "Halfrida", "Hali", "Halia", "Haliey",
													"Halima", "Hallie", "Halona", "Hana", "Hanan", "Hanna", "Hannah", "Hanne", "Hansine", "Hanya", "Happy", "Haralda",
													"Harika", "Harley", "Harmony", "Harper", "Harriet", "Harsha", "Harshita", "Haruko", "Harva", "Hasina", "Hasna", "Hathor",
													"Hattie", "Hava", "Havana", "Haya", "Hayfa", "Haylee", "Hayley", "Hazel", "Hazelle", "Hea", "Heater", "Heather",
													"Heba", "Hebe", "Hedasaa", "Hedda", "Hedea", "Hedia", "Hedva", "Hedwig", "Hedy", "Heidi", "Heledd", "Helen",
													"Helena", "Helene", "Helga", "Heli", "Helice", "Helima", "Helina", "Helki", "Helma", "Helmine", "Heloise", "Helouse",
													"Helvetia", "Hem", "Hema", "Hemangi", "Hemangini", "Hemlata", "Heng", "Henka", "Henrietta", "Hera", "Hermelinda", "Hermia",
													"Herminia", "Hermione", "Hermosa", "Hero", "Herschell", "Herta", "Hertha", "Hesper", "Hester", "Hestia", "Hetal", "Hettie",
													"Hetty", "Hibernia", "Hibiscus", "Hide", "Hidi", "Hika", "Hilary", "Hilda", "Hilde", "Hildegard", "Hildemar", "Hillary",
													"Hilzarie", "Hina", "Hinda", "Hine", "Hippolyta", "Hiriwa", "Hiroko", "Hisa", "Hjordis", "Hoku", "Holda", "Holli",
													"Holly", "Hollye", "Honey", "Honna", "Honora", "Honour", "Hope", "Horatia", "Hortense", "Hoshi", "Hua", "Huberta",
													"Hue", "Huette", "Hulda", "Huon", "Huyana", "Hyacinth", "Hye", "Hylda", "Hypatia", "Ianna", "Ianthe", "Ida",
													"Ideh", "Idelia", "Idola", "Idona", "Idonia", "Idra", "Idylla", "Ierne", "Ignatia", "Iku", "Ila", "Ilana",
													"Ilanna", "Ilaria", "Ildiko", "Ileana", "Ilena", "Ilene", "Ilisapesi", "Ilka", "Illona", "Ilona", "Ilsa", "Ilse",
													"Iluka", "Ima", "Imam", "Iman", "Imelda", "Immacolata", "Imogen", "Imogen", "Imogene", "Imperia", "Ina", "Inari",
													"Inas", "Inayat", "Indaliai", "India", "Indira", "Indrina", "Indu", "Ines", "Inez", "Inga", "Ingaberg", "Ingaborg",
													"Inge", "Inger", "Ingrid", "Iniga", "Innocentia", "Io", "Iola", "Iolana", "Iolanthe", "Iona", "Ione", "Iphigenia",
													"Iratze", "Irene", "Ireta", "Irihapeti", "Irina", "Iris", "Irma", "Irmgard", "Irvette", "Isa", "Isabel", "Isabella",
													"Isadora", "Isaura", "Iseult", "Ishana", "Ishi", "Ishita", "Isis", "Isla", "Isleen", "Isleta", "Ismena", "Isobel",
													"Isoke", "Isola", "Isolde", "Isra", "Israt", "Istas", "Ita", "Iti", "Itzel", "Iva", "Ivana", "Ivanna",
													"Ivory", "Ivy", "Ixchel", "Izanami", "Jacinda", "Jacinta", "Jacinthe", "Jacki", "Jackie", "Jacky", "Jaclyn", "Jacoba",
													"Jacqueline", "Jacqui", "Jada", "Jade", "Jadwiga", "Jael", "Jaen", "Jaffa", "Jagrati", "Jahnavi", "Jaime", "Jaimica",
													"Jaimie", "Jaina", "Jaione", "Jakinda", "Jala", "Jamal", "Jamari", "Jamee", "Jamesina", "Jamila", "Jamilah", "Jan",
													"Jana", "Jancis", "Jane", "Janelle", "Janet", "Janette", "Janice", "Janina", "Janine", "Janisa", "Janna", "Jannali",
													"Janthina", "Janthine", "Japera", "Jaquenetta", "Jarah", "Jardena", "Jarita", "Jarka", "Jarmila", "Jarrah", "Jarvia", "Jarvinia",
													"Jasmine", "Jaunie", "Jaya", "Jayani", "Jayne", "Jaythen", "Jazlyn", "Jean", "Jeanne", "Jeannette", "Jehan", "Jelena",
													"Jemima", "Jemma", "Jena", "Jenara", "Jenay", "Jendayi", "Jendyose", "Jenell", "Jenica", "Jenna", "Jennifer", "Jenny",
													"Jeno", "Jensine", "Jeraldine", "Jerarda", "Jeremia", "Jermain", "Jermayne", "Jerrica", "Jerusha", "Jesal", "Jess", "Jesse",
													"Jessica", "Jessie", "Jet", "Jetta", "Jewel", "Jewell", "Jezebel", "Jezreel", "Jiba", "Jiera", "Jigisha", "Jihan",
													"Jill", "Jilli", "Jillian", "Jillie", "Jilly", "Jin", "Jina", "Jinx", "Jirra", "Joakima", "Joan", "Joann",
													"Joanna", "Joanne", "Jobey", "Jobina", "Jocasta", "Jocelyn", "Jocosa", "Jocunda", "Jodi", "Jodie", "Joelle", "Joelliane",
													"Joesa", "Johanna", "Jolan", "Jolanda", "Jolanta", "Jolene", "Jolie", "Jonesy", "Joni", "Jonie", "Jonina", "Jonquil",
													"Joo-Eun", "Jora", "Jordan", "Jordana", "Jordane", "Joscelin", "Josephine", "Josie", "Joslin", "Josslyn", "Jovita", "Joy",
													"Joyanne", "Joyce", "Juana", "Juanita", "Judith", "Judy", "Juene", "Juhi", "Jules", "Julia", "Juliana", "Julianna",
													"Julianne", "Julie", "Juliet", "Julinka", "Julya", "Jumoke", "Jun", "June", "Juniper", "Juno", "Justine", "Jutta",
													"Jutte", "Jyoti", "Jyotsna", "Kaatje", "Kachine", "Kade", "Kadee", "Kadija", "Kadira", "Kadisha", "Kaede", "Kaelyn",
													"Kaer", "Kaethe", "Kagami", "Kai", "Kaia", "Kaie", "Kaili", "Kaimi", "Kairos", "Kaitlyn", "Kaiya", "Kaja",
													"Kajal", "Kajol", "Kajsa", "Kakra", "Kala", "Kalama", "Kalanit", "Kalantha", "Kalare", "Kalea", "Kaley", "Kali",
													"Kalie", "Kalika", "Kalila", "Kalinda", "Kaliska", "Kalista", "Kalle", "Kalliope", "Kalonice", "Kalpana", "Kalyani", "Kalypso",
													"Kama", "Kamakshi", "Kamala", "Kamali", "Kamaria", "Kamballa", "Kambo", "Kamea", "Kameko", "Kamil", "Kamila", "Kamilah",
													"Kamilia", "Kamna", "Kamryn", "Kanchana", "Kane", "Kanene", "Kanika", "Kaniya", "Kantha", "Kanti", "Kanushi", "Kanya",
													"Kapera", "Kara", "Karel", "Karen", "Karena", "Karensa", "Karenza", "Karida", "Karima", "Karimah", "Karishma", "Karissa",
													"Karita", "Karka", "Karla", "Karli", "Karlotte", "Karly", "Karma", "Karmel", "Karmina", "Karol", "Karolina", "Karoline",
													"Karri", "Karuah", "Karyan", "Kasa", "Kasinda", "Kasmira", "Katarina", "Kate", "Katelin", "Katerina", "Katerine", "Katharina",
													"Katharine", "Katherine", "Kathie", "Kathleen", "Kathryn", "Kathy", "Katie", "Katina", "Katren", "Katrin", "Katrina", "Katrine",
													"Katy", "Katya", "Katyayani", "Katyin", "Kaula", "Kaveri", "Kavindra", "Kavita", "Kay", "Kaya", "Kayla", "Kaylana",
													"Kaylee", "Kayley", "Kayna", "Kazanna", "Kazia", "Keandra", "Keara", "Kebira", "Keeley", "Keelin", "Keely", "Keera",
													"Kefira", "Kehinde", "Kei", "Keiko", "Keilana", "Keilantra", "Keira", "Keisha", "Kelda", "Kelila", "Kellan", "Kelley",
													"Kelli", "Kellsie", "Kelly", "Kelsey", "Kendra", "Kennis", "Kensington", "Kenwyn", "Kenya", "Kenyangi", "Kenyatta", "Kepa",
													"Kerani", "Keren", "Kerensa", "Kerri", "Kerry", "Kerstin", "Kerzi", "Kesare", "Keshia", "Kesi", "Kesia", "Kessie",
													"Kestrel", "Ketaki", "Ketika", "Keturah", "Ketzia", "Keverne", "Kevina", "Keyanna", "Keyna", "Kezia", "Khalida", "Khalidah",
													"Kiah", "Kiana", "Kiara", "Kichi", "Kiden", "Kiele", "Kiera", "Kiki", "Kiku", "Kiley", "Kim", "Kimatra",
													"Kimba", "Kimberley", "Kimberly", "Kineta", "Kiona", "Kira", "Kirby", "Kiri", "Kirilee", "Kirima", "Kirra", "Kirsten",
													"Kirstie", "Kirti", "Kisa", "Kiska", "Kismet", "Kissa", "Kit", "Kita", "Kitty", "Kitu", "Kiyoko", "Klara",
													"Klarissa", "Klaudia", "Klavdia", "Klea", "Klementyna", "Kleopatra", "Kohana", "Kohia", "Koko", "Kolina", "Kolora", "Komal",
													"Konstanze", "Koorine", "Kora", "Kordelia", "Koren", "Kornelia", "Korra", "Kris", "Krista", "Kristabel", "Kristal", "Kristel",
													"Kristen", "Kristie", "Kristina", "Kristine", "Kristy", "Kriti", "Krupa", "Krupali", "Krystal", "Krystle", "Kshama", "Kuhuk",
													"Kumari", "Kumud", "Kunti", "Kura", "Kusum", "Kyeema", "Kyla", "Kyleigh", "Kylie", "Kym", "Kyna", "Kynthia",
													"Kyoko", "Kyon", "Kyra", "Kyrena", "Kyrenia", "Lacey", "Lae", "Laetitia", "Laila", "Lailie", "Laina", "Laine",
													"Lainey", "Lakeisha", "Lakota", "Lakshmi", "Lala", "Lalage", "Lalasa", "Lali", "Lalima", "Lalita", "Lalo", "Lamilla",
													"Lamorna", "Lan", "Lana", "Lanai", "Lanaya", "Lane", "Lanelle", "Lanette", "Lani", "Lanikai", "Laquetta", "Lara",
													"Laraine", "Lareine", "Lareyne", "Lari", "Laria", "Larissa", "Lark", "Lasca", "Lassie", "Lastri", "Lata", "Lateefah",
													"Latifa", "Latisha", "Latonia", "Latoya", "Latrice", "Laura", "Laurel", "Lauren", "Laurinda", "Lavani", "Laveda", "Lavender",
													"Laverne", "Lavinia", "Lawrencia", "Laxmi", "Layla", "Layna", "Leah", "Leala", "Leandra", "Leanna", "Leanne", "Leauna",
													"Leba", "Leda", "Ledah", "Lee", "Leea", "Leela", "Leena", "Leewana", "Lehana", "Leigh", "Leiko", "Leila",
													"Leilani", "Lemana", "Lemuela", "Lena", "Lene", "Lenis", "Lenora", "Lenore", "Leoda", "Leola", "Leoma", "Leona",
													"Leonarda", "Leonora", "Leontine", "Leopolda", "Leora", "Lesh", "Lesley", "Letha", "Leticia", "Letitia", "Lettice", "Leura",
													"Levana", "Levina", "Lewanna", "Lexie", "Lexine", "Lexy", "Leyna", "Lhamu", "Lia", "Liadan", "Lian", "Liana",
													"Liani", "Liannaka", "Libby", "Liberty", "Lida", "Lidia", "Lien", "Liese", "Liesl", "Lila", "Lilac", "Lilah",
													"Lili", "Lilia", "Lilith", "Lilli", "Lillian", "Lily", "Limber", "Lina", "Linda", "Lindall", "Lindley", "Lindon",
													"Lindsey", "Lindy", "Linette", "Linh", "Linley", "Linne", "Linnea", "Linnet", "Linzi", "Liora", "Lisa", "Lisabet",
													"Lisabeth", "Lisbet", "Lisbeth", "Lisette", "Lissa", "Lita", "Litsa", "Liv", "Livana", "Livi", "Livia", "Liz",
													"Liza", "Lizbeth", "Lizette", "Lizzie", "Lizzy", "Llv", "Lodema", "Lois", "Lokelani", "Lola", "Lolaksi", "Lona",
													"Lonikie", "Loorea", "Lora", "Lore", "Lorelei", "Lorelle", "Loren", "Lorena", "Lorene", "Loretta", "Lori", "Lorie",
													"Lorinda", "Loris", "Lorna", "Lorrae", "Lorraine", "Lorretta", "Lotta", "Lotte", "Lottie", "Lotty", "Lotus", "Louella",
													"Louisa", "Louise", "Lourdes", "Love", "Loveday", "Lowan", "Lowanna", "Lowenna", "Luana", "Luba", "Luce", "Lucetta",
													"Lucia", "Lucian", "Luciana", "Lucianna", "Lucie", "Lucille", "Lucina", "Lucinda", "Lucine", "Lucretia", "Lucy", "Ludella",
													"Ludmila", "Luella", "Luisa", "Luise", "Lujuana", "Lukina", "Lulu", "Luna", "Lupe", "Lurleen", "Lurlene", "Lurline",
													"Lurnea", "Luvena", "Lychorinda", "Lydia", "Lykaios", "Lyn", "Lynda", "Lyndal", "Lynde", "Lyndel", "Lyndey", "Lyndsey",
													"Lynelle", "Lynette", "Lynn", "Lynna", "Lynne", "Lynnea", "Lynnette", "Lynsey", "Lyra", "Lyris", "Lys", "Lysa",
													"Lysander", "Lysandra", "Lysette", "Lystra", "Maata", "Mab", "Mabel", "Macaria", "Machi", "Machiko", "Maddi", "Maddie",
													"Maddy", "Madeira", "Madeleine", "Madelia", "Madeline", "Madge", "Madhavi", "Madhu", "Madhul", "Madhulika", "Madhur", "Madhuri",
													"Madison", "Madonna", "Madra", "Madrona", "Madura", "Mae", "Maeve", "Magan", "Magara", "Magda", "Magdalen", "Magdalena",
													"Magdalene", "Magena", "Magenta", "Maggie", "Magna", "Magnolia", "Mahala", "Mahalia", "Mahdi", "Mahima", "Mahina", "Mahita",
													"Mahogany", "Mahuru", "Mai", "Maia", "Maida", "Maiko", "Maine", "Mair", "Maire", "Mairead", "Mairin", "Maisie",
													"Maitane", "Maitryi", "Maiya", "Maizah", "Maj", "Majella", "Majesta", "Majida", "Majondra", "Makani", "Makiko", "Mala",
													"Malak", "Malati", "Malavika", "Malaya", "Malca", "Malena", "Mali", "Maliha", "Malika", "Malila", "Malina", "Malise",
													"Malka", "Malkah", "Mallana", "Mallika", "Mallory", "Malu", "Malva", "Malvina", "Mamiko", "Mamta", "Manasi", "Manavi",
													"Manda", "Mandara", "Mandeep", "Mandie", "Mandisa", "Mandy", "Mangena", "Manhattan", "Mani", "Manilla", "Manisha", "Manjari",
													"Manju", "Manjula", "Manjusha", "Manon", "Mansi", "Manuela", "Manuella", "Manuelle", "Manushi", "Manya", "Mara", "Marabel",
													"Marcella", "Marcia", "Marcie", "Marcy", "Mardi", "Mare", "Marea", "Maree", "Marelda", "Maren", "Maresa", "Margaret",
													"Margarita", "Marge", "Margo", "Margot", "Marguerite", "Mari", "Maria", "Mariabella", "Mariah", "Mariam", "Mariamne", "Marian",
													"Mariana", "Marianne", "Mariasha", "Maribel", "Maribeth", "Maricel", "Marie", "Marieke", "Mariel", "Marielle", "Marietta", "Marigold",
													"Marika", "Mariko", "Marilee", "Marilyn", "Marina", "Marinel", "Marinka", "Marinna", "Mariola", "Marion", "Mariposa", "Mariquita",
													"Maris", "Marisa", "Marisela", "Marisol", "Marissa", "Marita", "Marjani", "Marjeta", "Marjorie", "Marketta", "Marla", "Marlee",
													"Marlene", "Marliss", "Marlon", "Marly", "Marmara", "Marna", "Marne", "Marnie", "Marnina", "Marny", "Marsala", "Marsha",
													"Marta", "Martha", "Martina", "Maru", "Maruti", "Marvel", "Marvela", "Marvelle", "Mary", "Mary-Ellen", "Mary-Jane", "Maryam",
													"Maryann", "Marylou", "Maryvonne", "Masa", "Masako", "Matana", "Matangi", "Mathea", "Mathilda", "Matilda", "Matrika", "Matsu",
													"Mattea", "Matty", "Maud", "Maude", "Maura", "Maureen", "Mavis", "Maxim", "Maxima", "Maxime", "Maxine", "May",
													"Maya", "Mayako", "Maybelle", "Maye", "Mayoko", "Mayrah", "Maysa", "Mayuko", "Mayuri", "Meagin", "Meckenzie", "Meda",
													"Medea", "Medha", "Medilion", "Medina", "Medusa", "Mee", "Meena", "Meenakshi", "Meera", "Meg", "Megan", "Megara",
													"Meggie", "Megha", "Meghana", "Mehitabel", "Mei", "Meinwen", "Meira", "Mekia", "Mela", "Melanctha", "Melanie", "Melantha",
													"Melba", "Melda", "Melek", "Melia", "Melina", "Melinda", "Melisanda", "Melisande", "Melisenda", "Melissa", "Mell", "Melli",
													"Mellie", "Mellissa", "Melly", "Melody", "Melosa", "Melva", "Melvina", "Melwyn", "Mena", "Menaka", "Menuha", "Mercedes",
													"Mercy", "Mere", "Meredith", "Meriel", "Merilyn", "Merinda", "Meris", "Merisa", "Merissa", "Merit", "Merivale", "Merle",
													"Merlin", "Merlyn", "Merpati", "Merri", "Merrill", "Merry", "Merryn", "Mersadize", "Mertice", "Meryl", "Meryle", "Mesha",
													"Messina", "Meta", "Metis", "Mia", "Miah", "Miakoda", "Michaela", "Michal", "Michel", "Michele", "Micheline", "Michelle",
													"Michi", "Michiko", "Micki", "Mickie", "Micky", "Midori", "Migina", "Mignon", "Mignonette", "Mihoko", "Mika", "Miki",
													"Mikki", "Mildred", "Milena", "Mili", "Milli", "Millicent", "Millie", "Milly", "Mily", "Mimi", "Mimosa", "Min",
													"Mina", "Minako", "Mincarlie", "Minda", "Mindel", "Mindy", "Mine", "Minelli", "Minerva", "Minette", "Mingmei", "Minka",
													"Minna", "Minnie", "Minta", "Mira", "Mirabel", "Mirabelle", "Miranda", "Miremba", "Mireya", "Miriam", "Miriyan", "Mirrin",
													"Misako", "Misha", "Missy", "Misty", "Mitena", "Mitexi", "Mitsuko", "Mitzi", "Miyoko", "Modestus", "Modesty", "Mohana",
													"Mohini", "Moina", "Moira", "Mollie", "Molly", "Momoko", "Mona", "Monica", "Moon", "Mora", "Morag", "Moree",
													"Moreen", "Morenwyn", "Morgan", "Morgana", "Morgance", "Morgandy", "Morgen", "Moria", "Morilla", "Morna", "Morva", "Morven",
													"Morwenna", "Moselle", "Moya", "Moyna", "Mridul", "Mridula", "Mrinalini", "Muna", "Munira", "Mura", "Muriel", "Murphy",
													"Musetta", "Mutsuko", "Muzaffer", "My-Duyen", "Mya", "Mychau", "Myfanwy", "Myiesha", "Mykala", "Myndee", "Myra", "Myriam",
													"Myrna", "Myron", "Myrtle", "Myuna", "Nabelung", "Nabila", "Nada", "Nadda", "Nadezda", "Nadia", "Nadie", "Nadine",
													"Nadira", "Nadya", "Nafeeza", "Nagihan", "Nahoko", "Naia", "Naida", "Nailah", "Naimah", "Naina", "Nairne", "Nalani",
													"Nalini", "Nama", "Namazzi", "Nami", "Namiko", "Namrata", "Nan", "Nanako", "Nancy", "Nandini", "Nandita", "Nanette",
													"Nani", "Nanine", "Nanna", "Nanon", "Nantale", "Naoko", "Naomi", "Napea", "Nara", "Narcissa", "Narda", "Narella",
													"Narelle", "Naretha", "Narkeasha", "Narmada", "Nasha", "Nashwa", "Nasiche", "Nasrin", "Nastasia", "Natala", "Natalia", "Natalie",
													"Natalya", "Natane", "Nataniella", "Natasha", "Nathalie", "Nathania", "Natividad", "Natsuko", "Navdeep", "Naveena", "Nawal", "Nayoko",
													"Naysa", "Nazaret", "Nazirah", "Nea", "Neala", "Neci", "Neda", "Nediva", "Neeharika", "Neelam", "Neelja", "Neena",
													"Neerja", "Neeta", "Neha", "Neka", "Nelda", "Nelia", "Nell", "Nelleke", "Nellie", "Nellwyn", "Neola", "Neoma",
													"Nerhim", "Neria", "Nerida", "Nerin", "Nerina", "Nerissa", "Neroli", "Nerys", "Nessa", "Nessan", "Nesta", "Netanya",
													"Netta", "Nettie", "Netty", "Neva", "Nevada", "Newlyn", "Neysa", "Ngaio", "Ngaire", "Nhu", "Nia", "Niamh",
													"Nichelle", "Nicia", "Nicki", "Nickita", "Nicola", "Nicole", "Nicolette", "Nidra", "Niju", "Nika", "Nike", "Nikita",
													"Nikki", "Niley", "Nilg?n", "Nilima", "Nilini", "Nima", "Nimah", "Nimisha", "Nimmi", "Nimue", "Nina", "Ninon",
													"Niobe", "Nira", "Niradhara", "Niral", "Nirguna", "Nirvana", "Nirvelli", "Nisha", "Nishtha", "Nisi", "Nissa", "Nita",
													"Nitara", "Niti", "Nitika", "Nitu", "Nitya", "Nitzana", "Nivedita", "Niverta", "Nixie", "Niyati", "Nizana", "Noelani",
													"Noella", "Noelle", "Nola", "Noleen", "Nolene", "Noleta", "Nona", "Noni", "Nonie", "Noor", "Noora", "Nora",
													"Norah", "Norberta", "Nordica", "Noreen", "Nori", "Noriko", "Norma", "Norna", "Nova", "Novyanna", "Noya", "Nozomi",
													"Nu", "Nuala", "Nuray", "Nurhan", "Nydia", "Nyoko", "Nyree", "Nyssa", "Nyx", "Oanez", "Oba", "Obelia",
													"Octavia", "Oda", "Odea", "Odelia", "Odera", "Odessa", "Odetta", "Odette", "Odile", "Ofelia", "Ofilia", "Ofra",
													"Ofrah", "Ohanna", "Okalani", "Okelani", "Oksana", "Ola", "Olalla", "Olathe", "Olayinka", "Olba", "Olcay", "Oleander",
													"Olena", "Olesia", "Olethea", "Olga", "Oliana", "Olien", "Olinda", "Olive", "Olivia", "Olono", "Olva", "Olwen",
													"Olya", "Olympia", "Oma", "Omaka", "Omega", "Ona", "Onawa", "Ondine", "Onenn", "Onida", "Onora", "Onur",
													"Onyx", "Oola", "Oona", "Oonagh", "Opal", "Opaline", "Ophelia", "Ophira", "Ophrah", "Ora", "Oralee", "Oralia",
													"Oralie", "Orana", "Orane", "Orchid", "Ordelia", "Orea", "Orelia", "Orenda", "Oriana", "Orianna", "Oriel", "Orinda",
													"Oriole", "Orissa", "Orla", "Orlan", "Orlanda", "Orlantha", "Orna", "Ornella", "Orpah", "Orsa", "Orseline", "Orsola",
													"Ortense", "Ortensia", "Orvokki", "Ottavia", "Ottilie", "Ottoline", "Ourania", "Owena", "Ozora", "Pacifica", "Padma", "Padmini",
													"Paige", "Pakuna", "Palila", "Pallas", "Pallavi", "Palma", "Paloma", "Palomi", "Pamee", "Pamela", "Pamelia", "Pandora",
													"Pangari", "Pania", "Pankhudi", "Pankita", "Panna", "Pansy", "Panthea", "Pantxike", "Panya", "Panyin", "Paola", "Paolina",
													"Papillon", "Parisa", "Parnella", "Parnika", "Parnita", "Parthenia", "Parthivi", "Parul", "Parvani", "Parvati", "Parveen", "Pasang",
													"Pascale", "Patia", "Patience", "Patricia", "Patsy", "Patty", "Paula", "Paulette", "Paulina", "Pauline", "Paulomi", "Pauravi",
													"Pavi", "Payal", "Payge", "Paz", "Pazia", "Peace", "Pearl", "Pearlie", "Pearly", "Pebbles", "Peg", "Pegeen",
													"Peggie", "Peggy", "Pelagia", "Pema", "Penda", "Penelope", "Pengana", "Peni", "Penina", "Penney", "Pennie", "Penny",
													"Penthea", "Peony", "Pepa", "Pepita", "Pepper", "Perdita", "Peridot", "Perla", "Perle", "Perlina", "Perouze", "Perri",
													"Perry", "Persephone", "Persia", "Persis", "Peta", "Petara", "Petra", "Petronel", "Petula", "Petunia", "Phaedra", "Phebe",
													"Phedra", "Phelia", "Phila", "Philadelphia", "Philana", "Philantha", "Philberta", "Philena", "Philida", "Philippa", "Phillida", "Philomela",
													"Philomena", "Phoebe", "Phoena", "Phoenix", "Phoolan", "Photini", "Phrynia", "Phuong", "Phutika", "Phylicia", "Phyliss", "Phyllida",
													"Phyllis", "Pia", "Pier", "Pierah", "Pierette", "Pierina", "Pierrette", "Pilar", "Piltti", "Piper", "Pippa", "Pivari",
													"Pixie", "Piyali", "Placida", "Platona", "Polly", "Pollyanna", "Poloma", "Polona", "Pomona", "Pooja", "Poonam", "Poppy",
													"Portia", "Posy", "Prabha", "Prabhati", "Prachi", "Pradeepta", "Pragati", "Pragya", "Prama", "Pramada", "Pranati", "Prapti",
													"Prasert", "Prashanti", "Pratiksha", "Pratima", "Preeti", "Preita", "Prema", "Premila", "Prerana", "Preyasi", "Prima", "Primavera",
													"Primrose", "Primula", "Prioska", "Priscilla", "Prisha", "Prita", "Priti", "Pritika", "Priya", "Priyanka", "Prospera", "Prudence",
													"Prue", "Prunella", "Psyche", "Ptolema", "Pulkita", "Pundari", "Punita", "Purnima", "Purva", "Purvaja", "Purvi", "Pusti",
													"Pyrena", "Pythia", "Qadira", "Qamra", "Queena", "Queenie", "Quella", "Quenby", "Quentin", "Querida", "Questa", "Quincy",
													"Quinn", "Quinta", "Quintessa", "Quintina", "Quirita", "Quiterie", "Quoba", "Quorra", "Rabi", "Rach", "Rachael", "Rachel",
													"Rachelle", "Rachna", "Rada", "Radella", "Radha", "Radhika", "Radinka", "Radmilla", "Rae", "Raeka", "Raelene", "Raelin",
													"Rafaela", "Rafaella", "Raghnailt", "Ragini", "Ragnhild", "Rahab", "Rahel", "Rai", "Raimy", "Rain", "Rainbow", "Raine",
													"Raisa", "Raissa", "Raizel", "Raja", "Rajani", "Rajni", "Rakel", "Rakhi", "Raksha", "Ramla", "Ramona", "Ramya",
													"Rana", "Randa", "Randie", "Randy", "Rane", "Ranee", "Rangi", "Rani", "Ranjana", "Ranjita", "Raphaela", "Raphaella",
													"Raquel", "Raquelle", "Rashida", "Rasika", "Rasine", "Rasna", "Rata", "Rati", "Rawnie", "Ray", "Rayelle", "Raylene",
													"Rayma", "Rayna", "Raziya", "Reanna", "Reba", "Rebecca", "Rebekah", "Rebel", "Reena", "Regan", "Regina", "Rei",
													"Reidun", "Reiko", "Reina", "Reine", "Reka", "Rekha", "Reman", "Ren", "Rena", "Renata", "Rene", "Renee",
													"Renita", "Renny", "Renuka", "Rere", "Reseda", "Reshma", "Reva", "Revati", "Revelation", "Rewa", "Rexana", "Rhea",
													"Rhiamon", "Rhiannon", "Rhoda", "Rhodanthe", "Rhona", "Rhonda", "Rhonwen", "Rhoswen", "Ria", "Riane", "Rianna", "Rianne",
													"Riannon", "Riba", "Ricarda", "Richelle", "Rickena", "Riddhi", "Rieko", "Rihana", "Rikako", "Riley", "Rilla", "Rima",
													"Rina", "Rinako", "Rini", "Rinzen", "Riona", "Risa", "Risako", "Rishbha", "Rishona", "Rita", "Ritsuko", "Ritu",
													"Riva", "Rivka", "Rizpah", "Roanna", "Robalyn", "Robbin", "Roberta", "Robin", "Robyn", "Rochelle", "Roden", "Roderica",
													"Rohana", "Rohini", "Rois", "Roisin", "Rolanda", "Roma", "Romaine", "Romana", "Romilda", "Romy", "Rona", "Ronalda",
													"Ronan", "Ronda", "Ronni", "Ronnie", "Ronny", "Rory", "Ros", "Rosa", "Rosabelle", "Rosalba", "Rosaleen", "Rosalia",
													"Rosalind", "Rosaline", "Rosalyn", "Rosamond", "Rosamunde", "Rosanna", "Rosanne", "Rosario", "Rose", "Roseanne", "Roselani", "Roselle",
													"Rosemary", "Rosen", "Rosenwyn", "Rosetta", "Rosevear", "Roshan", "Rosheen", "Roshni", "Rosie", "Rosine", "Rosita", "Roslyn",
													"Rossa", "Rosy", "Rowan", "Rowena", "Roxana", "Roxanne", "Royale", "Roz", "Roza", "Rozanne", "Rozella", "Rozelle",
													"Ruby", "Ruchi", "Ruchika", "Ruchira", "Rudelle", "Rudrani", "Rue", "Ruella", "Rufina", "Rukmini", "Rula", "Rumer",
													"Rumiko", "Runa", "Rupa", "Rupal", "Rupali", "Ruperta", "Ruri", "Ruth", "Ryann", "Ryba", "Ryesen", "Ryoko",
													"Saba", "Sabah", "Sabella", "Sabelle", "Sabia", "Sabiha", "Sabina", "Sabine", "Sabira", "Sabirah", "Sabra", "Sabrina",
													"Sacha", "Sachi", "Sachiko", "Sadb", "Sade", "Sadhana", "Sadie", "Sadira", "Saeko", "Safak", "Saffi", "Saffron",
													"Safia", "Safiya", "Sagara", "Sage", "Sahana", "Sahar", "Saheli", "Sahiba", "Sahila", "Saida", "Saidah", "Sajili",
													"Sajni", "Sakari", "Sakiko", "Sakinah", "Sakti", "Sakuko", "Sakura", "Sakurako", "Salal", "Salihah", "Salima", "Salimah",
													"Salina", "Sally", "Saloma", "Salome", "Saloni", "Salvia", "Salwa", "Sam", "Samantha", "Samara", "Samicah", "Samiksha",
													"Samirah", "Samma", "Sammi", "Sammie", "Sammy", "Sampriti", "Samta", "Samuela", "Samularia", "Samye", "Sana", "Sanako",
													"Sanchay", "Sancia", "Sandi", "Sandia", "Sandie", "Sandra", "Sandrine", "Sandy", "Sandya", "Sangita", "Sangmu", "Sanjna",
													"Sanjula", "Sanrevelle", "Sanyogita", "Sanyukta", "Sapna", "Sapphira", "Sapphire", "Sara", "Sarah", "Sarai", "Saraid", "Sarala",
													"Sarasvati", "Saravati", "Sarea", "Saree", "Saria", "Sariah", "Sarika", "Sarisha", "Sarita", "Sarmistha", "Saroja", "Saru",
													"Saryu", "Sasha", "Sashenka", "Sashi", "Saskia", "Sasthi", "Satinka", "Satoko", "Satyavati", "Saumya", "Saundarya", "Savanna",
													"Savarna", "Savina", "Savita", "Savitri", "Sawsan", "Saxon", "Saxona", "Sayoko", "Scarlet", "Scarlett", "Schmetterling", "Schuyler",
													"Scota", "Seanna", "Searlait", "Season", "Sebastiana", "Sebastianne", "Secunda", "Seema", "Sefika", "Seirian", "Seiriol", "Sela",
													"Selda", "Selena", "Selene", "Selia", "Selima", "Selina", "Selma", "Semele", "Semine", "Semra", "Senga", "Senta",
													"Seonaid", "Septima", "Serafina", "Seraphina", "Serena", "Serendipity", "Serenity", "Serica", "Serilda", "Sesha", "Sevati", "Seve",
													"Severina", "Sevilla", "Sevita", "Sexburth", "Sezen", "Shahira", "Shahnaz", "Shaila", "Shailaja", "Shaili", "Shaina", "Shaine",
													"Shakira", "Shako", "Shakti", "Shakuntala", "Shalini", "Shamita", "Shammara", "Shana", "Shanata", "Shane", "Shanelle", "Shanessa",
													"Shani", "Shanna", "Shannah", "Shannelle", "Shannon", "Shantah", "Shantal", "Shantay", "Shantel", "Shantell", "Shantelle", "Shanti",
													"Shantina", "Sharay", "Sharda", "Sharee", "Shari", "Sharleen", "Sharlene", "Sharman", "Sharmila", "Sharmistha", "Sharney", "Sharni",
													"Sharnie", "Sharon", "Sharseia", "Shashi", "Shasmecka", "Shauna", "Shaunna", "Shavonne", "Shawmbria", "Shawn", "Shawna", "Shawnnessy",
													"Shay", "Shayla", "Shayna", "Shayndel", "Sheba", "Sheela", "Sheena", "Sheetal", "Sheila", "Shela", "Shelah", "Shelby",
													"Shelley", "Shelton", "Sher", "Sheree", "Sheridan", "Sherri", "Sherrie", "Sherry", "Shevaun", "Shian", "Shiela", "Shifra",
													"Shika", "Shikha", "Shin", "Shina", "Shira", "Shirin", "Shirley", "Shirlyn", "Shivani", "Shivaun", "Shobha", "Shobhana",
													"Shobhna", "Shobi", "Shoko", "Shona", "Shoshana", "Shoshanah", "Shoshannah", "Shradhdha", "Shreya", "Shri", "Shridevi", "Shrijani",
													"Shruti", "Shubha", "Shulamit", "Shylah", "Shysie", "Sian", "Sibel", "Sibley", "Sibongile", "Sibyl", "Siddhi", "Sidonia",
													"Sidonie", "Sidra", "Siena", "Sienna", "Sierra", "Signe", "Signild", "Signy", "Sigourney", "Sigrid", "Sigrun", "Siham",
													"Sile", "Sileas", "Silei", "Silke", "Silva", "Silvana", "Silver", "Silvestra", "Silvia", "Silvie", "Simba", "Simone",
													"Simoni", "Simran", "Sindy", "Sine", "Sinead", "Siobhan", "Sioned", "Siran", "Sirena", "Siri", "Sirikit", "Sirisha",
													"Siroun", "Sissey", "Sissie", "Sissy", "Sita", "Sitara", "Sitembile", "Siv", "Skye", "Skyla", "Skylar", "Smita",
													"Smridhi", "Smriti", "Sneh", "Sneha", "Snigdha", "Snofrid", "Sobha", "Sofia", "Sofie", "Solace", "Solana", "Solange",
													"Soledad", "Soleil", "Solita", "Solosolo", "Solveig", "Somatra", "Sona", "Sonakshi", "Sonal", "Sonam", "Sondra",
													"Sonia", "Sonika", "Sonnenschein", "Sonya", "Soo", "Sophia", "Sophie", "Sophronia", "Sorano", "Soraya", "Sorcha", "Sorilbran",
													"Sorrel", "Sparrow", "Spica", "Spring", "Sraddha", "Srilata", "Sripada", "Srishti", "Sruti", "Stacey", "Stacia", "Stacy",
													"Star", "Starr", "Stefania", "Stefanie", "Steffi", "Steffie", "Stella", "Stephanie", "Stephenie", "Stesha", "Stina", "Stockard",
													"Storm", "Stormy", "Subhadra", "Subhaga", "Subhangi", "Subhuja", "Suchi", "Suchitra", "Sudevi", "Sudha", "Sue", "Suellen",
													"Sujata", "Sujatmi", "Sukanya", "Suki", "Suksma", "Sukutai", "Sula", "Sulema", "Sultana", "Suma", "Sumalee", "Sumanna",
													"Sumati", "Sumehra", "Sumey", "Sumi", "Sumitra", "Summer", "Sun", "Sundeep", "Sunee", "Sunita", "Suniti", "Sunniva",
													"Sunny", "Suparna", "Suprabha", "Supriti", "Supriya", "Surabhi", "Suravinda", "Surotama", "Suruchi", "Surupa", "Susan", "Susanna",
													"Susannah", "Susanne", "Sushanti", "Sushma", "Sushmita", "Susi", "Susie", "Susila", "Susy", "Suvarna", "Suvrata", "Suzanne",
													"Suzette", "Suzie", "Suzy", "Svea", "Svetlana", "Swanhild", "Swarupa", "Swati", "Sweta", "Sybil", "Sydelle", "Sydnee",
													"Sydney", "Syeira", "Sylvia", "Sylvie", "Syna", "Syria", "Syshe", "Tabitha", "Taborri", "Taci", "Tacincala", "Tacita",
													"Tadako", "Tadi", "Tahira", "Tahirah", "Tahnee", "Tahnia", "Tailynn", "Taima", "Tainn", "Taipa", "Tajsa", "Taka",
													"Takako", "Takara", "Takiyah", "Tala", "Talasi", "Tale", "Taleen", "Talia", "Talitha", "Tallara", "Tallulah", "Talon",
													"Talulla", "Talwyn", "Talya", "Tam", "Tama", "Tamah", "Tamali", "Tamara", "Tamasine", "Tamatha", "Tambrey", "Tamera",
													"Tamiko", "Tammi", "Tammie", "Tammy", "Tamora", "Tamsin", "Tamsyn", "Tanaka", "Tanasha", "Tani", "Tania", "Tansy",
													"Tanu", "Tanuja", "Tanushi", "Tanvi", "Tanya", "Tao", "Tapanga", "Tapi", "Tapti", "Tara", "Tarana", "Taranga",
													"Tarra", "Tarsha", "Taryn", "Tasha", "Tashi", "Tasmine", "Tathra", "Tatum", "Tatya", "Tatyana", "Tavia", "Tawnie",
													"Tawny", "Tayce", "Tayen", "Taylar", "Taylor", "Teagan", "Teal", "Tean", "Tegan", "Tegen", "Tegwen", "Tehya",
													"Tejal", "Teji", "Tekla", "Telma", "Tema", "Temina", "Temira", "Temperance", "Tempest", "Teneale", "Tenzin", "Tenzing",
													"Teofilia", "Tereixa", "Terena", "Terencia", "Terentia", "Teresa", "Terhi", "Teri", "Terra", "Terri", "Terry", "Terrylyn",
													"Tertia", "Terza", "Tesia", "Tess", "Tessa", "Tessie", "Texcean", "Thaddea", "Thais", "Thaisa", "Thalassa", "Thalia",
													"Thana", "Thanh", "Thara", "Thea", "Theano", "Thecla", "Theda", "Thelma", "Theodora", "Theodosia", "Theone", "Theophania",
													"Theora", "Thera", "Theresa", "Therese", "Theresia", "Thetis", "Thirza", "Thisbe", "Thistle", "Thomasa", "Thomasina", "Thora",
													"Thorberta", "Thorborg", "Thordis", "Thurid", "Thyra", "Thyrrni", "Tia", "Tiara", "Tiberia", "Tiegan", "Tienette", "Tierney",
													"Tierra", "Tiffany", "Tigerlily", "Tilda", "Tillie", "Tilly", "Timandra", "Timothea", "Tina", "Tineka Jawana", "Tinka", "Tionne",
													"Tiponya", "Tirion", "Tirranna", "Tirza", "Tirzah", "Titania", "Titian", "Tivona", "Tizane", "Toakase", "Tobie", "Tobit",
													"Toinette", "Tokiko", "Tola", "Tolena", "Tomiko", "Tona", "Toni", "Tonia", "Tonie", "Tonya", "Toora", "Topaz",
													"Tora", "Toral", "Tori", "Torie", "Tory", "Tosia", "Totie", "Tottie", "Totty", "Tourmaline", "Tove", "Toyo",
													"Tracey", "Tracy", "Treasa", "Tresa", "Tressa", "Treva", "Tricia", "Trifine", "Trilby", "Trilochana", "Trina", "Trind",
													"Trinidad", "Trinity", "Trish", "Trisha", "Trishna", "Trista", "Tristana", "Tristessa", "Trix", "Trixi", "Trixie", "Trixy",
													"Trude", "Trudi", "Trudie", "Trudy", "Trupti", "Trusha", "Tryne", "Tryphena", "Tuesday", "Tuhina", "Tulasi", "Tulip",
													"Tullia", "Tully", "Turquoise", "Turua", "Tusti", "Tuti", "Tuvia", "Twyla", "Tyanne", "Tydfill", "Tyler", "Tyne",
													"Uda", "Udaya", "Ujjwala", "Ula", "Ulalia", "Ulani", "Ulfhildr", "Ulima", "Ulla", "Ulma", "Ulrika", "Ulrike",
													"Ultima", "Ultreia", "Ulva", "Uma", "Umeko", "Umina", "Una", "Unaiza", "Undine", "Unice", "Unity", "Unnati",
													"Unni", "Urania", "Urbana", "Uriana", "Urmila", "Ursala", "Ursanne", "Ursell", "Ursula", "Urvasi", "Usagi", "Uschi",
													"Usha", "Ushma", "Usoa", "Uta", "Utah", "Ute", "Utina", "Uttara", "Vada", "VaIda", "Vaisakhi", "Vaishali",
													"Val", "Vala", "Valarie", "Valborg", "Valda", "Valeda", "Valencia", "Valentina", "Valentine", "Valeria", "Valerie", "Valeska",
													"Valgerdr", "Valimai", "Valisa", "Vallerie", "Valletta", "Valma", "Valonia", "Valora", "Vanda", "Vandana", "Vandita", "Vanessa",
													"Vania", "Vanja", "Vanjan", "Vanka", "Vanni", "Vanora", "Varanese", "Varda", "Varsha", "Varuni", "Varvara", "Vasanta",
													"Vasanti", "Vasavi", "Vashti", "Vasiliki", "Vasudhara", "Vasuki", "Vasumati", "Veda", "Vedette", "Veena", "Vega", "Velda",
													"Veleda", "Velika", "Velma", "Velvet", "Vendela", "Venetia", "Ventura", "Venus", "Vera", "Verbena", "Verda", "Verena",
													"Verity", "Verla", "Verna", "Verona", "Veronica", "Verran", "Verrin", "Verushka", "Vesna", "Vesper", "Vespera", "Vesta",
													"Vevay", "Vevette", "Vevila", "Vevina", "Vibhuti", "Vicki", "Vicky", "Victoria", "Vida", "Vidonia", "Vidya", "Vienna",
													"Viera", "Vigilia", "Vikki", "Vikriti", "Vilhelmina", "Vilma", "Vimala", "Vina", "Vinata", "Vinaya", "Vincentia", "Vinita",
													"Vinvella", "Viola", "Violenta", "Violet", "Virgilia", "Virginia", "Virida", "Viridis", "Virini", "Visala", "Vita", "Vitoria",
													"Vittoria", "Viveka", "Vivian", "Viviana", "Vivien", "Vivienne", "Volante", "Voleta", "Voletta", "Volumnia", "Vonni", "Vonnie",
													"Vonny", "Vrinda", "Vyvyan", "Wahiba", "Wahida", "Wakanda", "Walburga", "Walda", "Walida", "Wallis", "Waltraud", "Wanda",
													"Waneta", "Wanetta", "Wanika", "Wapeka", "Waratah", "Warrah", "Warrina", "Waseme", "Wasima", "Wateka", "Weema", "Wendi",
													"Wendy", "Wenona", "Wenonah", "Whitney", "Whoopi", "Widjan", "Wihtburth", "Wilda", "Wilfreda", "Wilga", "Wilhelmina", "Willa",
													"Willow", "Wilma", "Wilona", "Win", "Winda", "Winema", "Winifred", "Winnie", "Winona", "Winsome", "Winter", "Wren",
													"Wyanet", "Wylie", "Wynfled", "Wynne", "Wynona", "Wyuna", "Xandy", "Xanthe", "Xaquelina", "Xaviera", "Xenia", "Xenobia",
													"Ximena", "Xiomara", "Xuxa", "Xylia", "Xylia", "Xylona", "Xyza", "Yachi", "Yachne", "Yael", "Yaffa", "Yaffah",
													"Yaksha", "Yamini", "Yamuna", "Yamura", "Yangchen", "Yani", "Yanira", "Yara", "Yaralla", "Yaravi", "Yarmilla", "Yarrah",
													"Yasmeen", "Yasmin", "Yasmina", "Yasmine", "Yasu", "Yavonna", "Yayoi", "Ydel", "Yedda", "Yehudi", "Yehudit", "Yejide",
													"Yelena", "Yeliz", "Yemena", "Yenene", "Yesmina", "Yetta", "Yeva", "Yevon", "Yindi", "Ylwa", "Ynes", "Ynez",
													"Yogini", "Yogita", "Yoko", "Yolanda", "Yomaris", "Yon", "Yona", "Yoninah", "Yooralla", "Yootha", "Yori", "Yoshi",
													"Yoshiko", "Yovela", "Yrsa", "Ysabel", "Yseult", "Ysobel", "Ysolda", "Ysolde", "Ytha", "Yukako", "Yukiko", "Yumako",
													"Yumi", "Yumiko", "Yungara", "Yuri", "Yuriko", "Yusra", "Yutsuko", "Yvette", "Yvonne", "Zabrina", "Zada", "Zagir",
													"Zagros", "Zahara", "Zahava", "Zahra", "Zaida", "Zaira", "Zakia", "Zalia", "Zalika", "Zaltana", "Zama", "Zambda",
													"Zan", "Zana", "Zandra", "Zane", "Zaneta", "Zanita", "Zankhana", "Zanna", "Zara", "Zaria", "Zarifa", "Zarna",
													"Zavanna", "Zayit", "Zaylin", "Zaza", "Zdenka", "Zea", "Zeanes", "Zebina", "Zee", "Zeeba", "Zehava", "Zeitia",
													"Zelah", "Zelda", "Zelena", "Zelenka", "Zelia", "Zelinda", "Zelma", "Zelpha", "Zena", "Zenaide", "Zenda", "Zenia",
													"Zenith", "Zennor", "Zenobia", "Zephyrine", "Zera", "Zerlina", "Zerlinda", "Zeruah", "Zethel", "Zeva", "Zevida", "Zhalore",
													"Zia", "Ziahon", "Ziazan", "Zigana", "Zila", "Zilia", "Zillah", "Zilli", "Zina", "Zinaida", "Zinnia", "Ziona",
													"Zippora", "Zisel", "Zita", "Ziva", "Zizi", "Zoe", "Zoey", "Zofeya", "Zofia", "Zohra", "Zoila", "Zola",
													"Zoleen", "Zona", "Zonda", "Zora", "Zosia", "Zosima", "Zotia", "Zsa-Zsa", "Zula", "Zuleika", "Zulema", "Zuri",
													"Zuriaa", "Zuza", "Zuzana", "Zuzanna" };

	/// <summary>
	/// Adjectives for the Villainous emotion. GenerateName uses the chosen word as a title ("Jack
	/// the Evil"), a prefix ("Evil Jack") or half of a hyphenated compound. Entries keep their
	/// capitals, and Do1Cap leaves them unchanged.
	/// </summary>
	private static string[] m_VillainAdjectives =
	{
		"Blackguard", "Evil", "Fierce", "Terrible", "Unholy", "Fearsome", "Atrocious", "Nasty", "Avaricious", "Bratty",

		"Coldhearted", "Dangerous", "Acrid", "Leery", "Wary", "Bitty", "Sensitive", "Zealot", "Relentless",

		"Annoying", "Angry", "Awful", "Bad", "Broken", "Cold", "Crazy", "Creepy", "Cruel", "Deafening", "Defiant", "Disgusting", "Disturbed", "Filthy", "Hard", "Hollow",

		"Icy", "Jealous", "Loud", "Obnoxious", "Prickly", "Raspy", "Repulsive", "Rotten", "Selfish", "Slimy",

		"Thundering", "Terrible", "Sour", "Testy", "Upset", "Uptight", "Ugly", "Ugliest", "Wicked", "Keelhauler",

		"Ill", "Grumpy", "Chilly", "Questionable", "Dodgy",	"Harpy", "Scary", "Colossal", "Immense", "Horrible", "Harsh"
	};

	/// <summary>
	/// Adjectives for Heroic and for any emotion value not matched by the earlier checks in
	/// GenerateName. Several words appear twice, so they are drawn more often than the rest.
	/// </summary>
	private static string[] m_HeroicAdjectives =
	{
		"Honorable", "Good", "Loyal", "Bold", "Brave", "Cunning", "Clever", "Courageous", "Forceful", "Tough", "Crafty", "Surefooted",

		"Proud", "Mighty", "Massive", "Cool", "Calm", "Brave", "Determined", "Fair", "Faithful", "Friendly", "Gentle", "Good", "Great", "Handsome",

		"Happy", "Hot", "Kind", "Lively", "Lucky", "Magnificent", "Mysterious", "Perfect",

		"Quick", "Pretty", "Quiet", "Robust", "Smiling", "Solid", "Splendid", "Steady", "Strong", "Sweet", "Swift", "Tall", "Tasty", "Tender", "Tan", "Thoughtful",

		"Tough", "Victorious", "Able", "Charming", "Cheerful", "Big", "Giant", "Large", "Gigantic", "Huge"
	};

	/// <summary>
	/// Adjectives chosen when the emotion is Sad. The shortest entries are three letters. That
	/// keeps a prefix layout such as "Dry Jack" among the shortest names GenerateName can build.
	/// </summary>
	private static string[] m_SadAdjectives =
	{
		"Dubious", "Snaggletooth", "Weasel", "Helpless", "Dumb", "Foolish", "Foolhardy", "Dry", "Unready", "Ashamed", "Bumpy", "Clumsy",

		"Confused", "Damp", "Depressed", "Dirty", "Dull", "Dusty", "Flaky", "Embarrassed", "Puny", "Empty", "Nervous", "Envious",

		"Fat", "Flaccid", "Flat", "Frail", "Frightened", "Greasy", "Green", "Dozy", "Dizzy", "Irritating",

		"Forlorn", "Mournful", "Woeful", "Bilious", "Smelly", "Boring", "Hairy", "Stupid", "Blue", "Lazy", "Grubby", "Lonely", "Homeless", "Hurt"
	};

	/// <summary>
	/// Adjectives chosen when the emotion is Foolish. "Outrageous" appears twice, so it is drawn
	/// twice as often as a single entry.
	/// </summary>
	private static string[] m_FoolishAdjectives =
	{
		"Asinine", "Outrageous", "Dancing", "Funny", "Flatulent", "Dopey", "Sleepy", "Torpid", "Silly", "Foolish", "Anxious", "Arrogant",

		"Cuddly", "Shrill", "Outrageous", "Panicked", "Curly", "Delicious", "Delightful", "Energetic", "Excited", "Faint", "Fluffy", "Frantic", "Fuzzy",

		"Helpless", "Hungry", "Husky", "Itchy", "Jittery", "Jolly", "Juicy", "Light", "Little"
	};

	/// <summary>
	/// Backup adjectives. GenerateName draws one on every pass but uses it only in the one-in-six
	/// branch, where it replaces the emotion adjective. Repeated entries such as colours and "Old"
	/// carry extra weight.
	/// </summary>
	private static string[] m_GenericAdjectives =
	{
		"Bearclaw", "Barrelchest", "Cautious", "Iron", "No-eyes", "One-eye", "Pegleg", "Amused", "Ancient", "Average", "Beautiful", "Black", "Breezy", "Bright", "Broad", "Fine",

		"Fresh", "Hardy", "Heavy", "Late", "Long", "Mammoth", "Melodic", "Moaning", "Modern", "Mute", "Narrow", "Naughty", "Nosy", "Nutty", "Odd", "Old",

		"Orange", "Petite", "Plastic", "Purple", "Quaint", "Ratty", "Red", "Resonant", "Ripe", "Rough", "Round", "Sad", "Salty", "Scary", "Scrawny", "Shaggy", "Shaky", "Shallow",
		"Sharp", "Short", "Silent", "Skinny", "Slippery", "Slow", "Small", "Smooth", "Soft", "Sore", "Spicy", "Spotty", "Squealing", "Stale", "Steep", "Sticky", "Stingy", "Strange", "Striped",
		"Tart", "Tasteless", "Tense", "Thirsty", "Tiny", "Tired", "Tricky", "Uneven", "Vast", "Voiceless", "Wasteful", "Watery", "Weak", "Whispering", "Wide", "Wide-Eyed", "Wooden", "Yellow", "Young",

		"Black", "Red", "Green", "Blue", "Old", "Long", "Short", "Hard", "Soft", "Cold", "Hot", "Blood", "Dark", "Bristle", "Spine", "Splinter", "Sharp", "Brine", "Hook", "Twist",
	    "Stab", "Burn", "Bitter", "Double", "Triple", "Single", "Limp", "Ruby", "Singe", "Wet", "Wild", "Lock", "Loose", "Hunger", "Thirsty", "Saucy", "Spotty", "Hairy", "Weak", "Strong",
		"Bumpy", "Little", "Big", "Tiny", "Huge", "Rum", "Grog", "Wax", "Broke", "Slimy", "Spindle", "Thunder", "Lightning", "Rain", "Storm", "Sea", "Rubber", "Wood"
	};

	/// <summary>
	/// Nouns for the Ships interest. They are stored in lowercase and capitalised by Do1Cap when
	/// placed into a hyphenated compound such as "Mast-Kisser".
	/// </summary>
	private static string[] m_ShipNouns =
	{
		"mast", "deck", "sail", "rudder", "tiller", "port", "wheel", "cannon", "rigging", "cabin", "plank", "bunk", "hammock", "mess", "ledger", "tar", "rope", "sheet", "mizzen", "royal", "yard", "spar", "prow", "stern",
		"lookout", "sloop", "frigate", "galleon", "liner", "clipper", "scow", "raft", "dinghy", "yacht", "schooner", "galley", "caravel", "oar"
	};

	/// <summary>
	/// Nouns for the Animals interest. Like the other noun lists they are lowercase, and
	/// GenerateName capitalises them with Do1Cap.
	/// </summary>
	private static string[] m_AnimalNouns =
	{
		"rat", "cat", "rabbit", "lion", "tiger", "dog", "pig", "horse", "sheep", "goat", "vixen", "fox", "bear", "wolf", "claw", "hoof", "snout", "whisker",
		"paw", "fur", "bite", "raven", "crow", "eagle", "albatross", "sparrow", "hawk", "pigeon", "turkey", "chicken", "falcon", "talon", "feather", "wing", "beak",
		"herring", "mackerel", "tuna", "shark", "prawn", "shrimp", "crab", "lobster", "seal", "penguin", "fin", "flipper", "belly", "egg", "tail", "turtle", "goldfish", "sardine", "whale", "flounder"
	};

	/// <summary>
	/// Villainous idea nouns. A loving Villainous pirate draws from this list. A vanquishing Heroic
	/// pirate draws from it merged with m_IdeaNouns_Sad, so the hero fights the villain's ideas.
	/// That merged pool holds 36 entries, and this list fills the first 20 slots.
	/// </summary>
	private static string[] m_IdeaNouns_Villainous =
	{
		"evil", "hate", "chaos", "anger", "crime", "deceit", "ego",
		"disturbance", "envy", "grief", "hatred", "insanity", "jealousy", "loss", "opportunist", "pride", "shock", "slavery", "power", "hoard"
	};

	/// <summary>
	/// Sad idea nouns. A loving Sad pirate draws from this list. A vanquishing Heroic pirate
	/// reaches it as the second half of the merged pool after m_IdeaNouns_Villainous.
	/// </summary>
	private static string[] m_IdeaNouns_Sad =
	{
		"death", "anxiety", "defeat", "despair", "frailty", "pain", "poverty", "sadness", "sorrow", "sympathy", "weakness", "weariness", "worry", "need", "strictness", "omen"
	};

	/// <summary>
	/// Foolish idea nouns, used only when a loving pirate is Foolish.
	/// </summary>
	private static string[] m_IdeaNouns_Foolish =
	{
		"gimmick", "folly", "banter", "gossip", "humor", "laughter", "luck", "nonsense", "idiocy", "daftness", "idiot", "dunce", "numbskull", "twerp", "moron", "hearsay", "opinion", "rumor"
	};

	/// <summary>
	/// Heroic idea nouns. A loving Heroic pirate draws from this list. A vanquishing Villainous
	/// pirate draws from it as the first half of a pool merged with m_IdeaNouns_Happy.
	/// </summary>
	private static string[] m_IdeaNouns_Heroic =
	{
		"good", "adventure", "bravery", "awe", "charity", "courage", "freedom", "humility", "honesty", "honor", "justice", "law", "kindness", "liberty", "loyalty", "mercy",  "redemption",
		"sacrifice", "tolerance", "trust", "victory", "warmth", "skill", "speed", "strength", "service", "principle"
	};

	/// <summary>
	/// Opposite of the foolish nouns. A vanquishing Foolish pirate draws only from this list. A
	/// vanquishing Sad pirate reaches it as the second half of a pool after m_IdeaNouns_Happy.
	/// </summary>
	private static string[] m_IdeaNouns_NotFoolish =
	{
		"calm", "thought", "wisdom", "idea", "knowledge", "maturity", "reality", "wit", "sanity", "talent"
	};

	/// <summary>
	/// Happy idea nouns. They appear only in merged pools for vanquishing pirates: after
	/// m_IdeaNouns_Heroic for Villainous, and before m_IdeaNouns_NotFoolish for Sad.
	/// </summary>
	private static string[] m_IdeaNouns_Happy =
	{
		"love", "joy", "energy", "comfort", "delight", "faith", "friendship", "hope", "grace", "life", "patience",  "peace",
		"pleasure", "music", "relief", "wealth", "sparkle", "thrill", "sleep", "romance", "surprise", "success"
	};

	/// <summary>
	/// Nouns for the Pirates interest, or any interest value past Ideas. GenerateName indexes this
	/// array directly instead of calling PickList, which gives the same uniform pick.
	/// </summary>
	private static string[] m_PirateNouns =
	{
		"swashbuckler", "lass", "pirate", "captain", "bosun", "lady", "corsair", "hero", "villain", "swab", "scoundrel", "rascal", "scally", "damsel",
		"soldier", "sailor", "seaman", "gunner", "navy", "rebel", "mutineer", "mutiny", "booty", "plunder", "treasure", "grog", "rum", "whisky", "tack", "beer",
		"buccaneeer", "robber", "doubloon", "silk", "tobacco", "privateer", "marque", "brethren", "marooner", "deserter", "runaway", "gold", "silver", "wench",
		"maid", "varlet", "crook", "thief", "vagabond", "wretch", "recruit", "officer", "scout", "lookout", "scullion", "veteran", "warrior", "trooper", "gambler", "mercenary"
	};

	/// <summary>
	/// Backup nouns. GenerateName draws one on every pass. It replaces the interest noun in the
	/// one-in-six branch and in layouts 7 and 8 of the main branch.
	/// </summary>
	private static string[] m_GenericNouns =
	{
		"nail", "beard", "knife", "sword", "head", "eyes", "buckle", "heart", "foot", "leg", "nose", "brow", "blade", "dagger", "cloak", "brain", "arm", "chin",
		"bottle", "lips", "gristle", "whiskers", "grin", "toe", "finger", "cheek", "tongue", "spear", "shield", "face", "hair", "neck", "chest", "spoon", "spork", "key", "breath",
		"spine", "fist", "shanty", "booty", "plunder"
	};

	/// <summary>
	/// Agent nouns used when doesLove is true. UseVerb may turn them into "-ing" forms. Most end in
	/// "er", two end in "ier", and "Darling" already ends in "ing". Those endings decide how
	/// UseVerb rewrites them and where GenerateName places the compound.
	/// </summary>
	private static string[] m_FancyVerbs =
	{
		"Kisser", "Stroker", "Lover", "Whistler", "Patter", "Fondler", "Smoother", "Chuckler", "Giggler", "Piner", "Mooner", "Luster", "Worshipper", "Regarder",
		"Delighter", "Caresser", "Cuddler", "Soother", "Petter", "Wooer", "Licker", "Courter", "Adorer", "Darling", "Lover", "Romancer", "Rapturer", "Fancier",
		"Helper", "Supporter", "Defender", "Cradler", "Holder", "Sustainer", "Cherisher", "Feeder", "Nourisher", "Aider", "Booster", "Hoarder"
	};

	/// <summary>
	/// Agent nouns used when doesLove is false. Every entry ends in "er" or "ier", so UseVerb
	/// either leaves the word unchanged or rewrites the ending into an "-ing" form, as in Smiter to
	/// Smiting or Defier to Defying.
	/// </summary>
	private static string[] m_VanquishVerbs =
	{
		"Vanquisher", "Smiter", "Basher", "Destroyer", "Crusher", "Scolder", "Battler", "Fighter", "Loather", "Hater", "Revenger", "Spiter", "Troubler", "Griper", "Despiser", "Clasher", "Dueler",
		"Scuffler", "Sparrer", "Feuder", "Contester", "Disputer", "Assaulter", "Attacker", "Boxer", "Brawler", "Challenger", "Grappler", "Resister", "Scuffler", "Struggler", "Wrangler", "Wrestler",
		"Defier", "Hassler", "Repeller", "Withstander"
	};

	/// <summary>
	/// Returns a uniformly random PirateInterests value. It does not read the member list by name.
	/// It counts the members and casts a random index, so it assumes consecutive values starting at
	/// zero.
	/// </summary>
	public static PirateInterests RandomInterest
	{
		get
		{
			// The integer overload of UnityEngine.Random.Range excludes its upper bound. With four
			// members the result is 0 to 3, so every member, and only a member, can come back.
			return (PirateInterests) UnityEngine.Random.Range( 0, Enum.GetValues( typeof( PirateInterests ) ).Length );
		}
	}

	/// <summary>
	/// Returns a uniformly random PirateEmotion by the same counting and casting scheme as
	/// RandomInterest.
	/// </summary>
	public static PirateEmotion RandomEmotion
	{
		get
		{
			// Four members give an index from 0 to 3 inclusive, because the upper bound of the
			// integer Range call is exclusive.
			return (PirateEmotion) UnityEngine.Random.Range( 0, Enum.GetValues( typeof( PirateEmotion ) ).Length );
		}
	}

	/// <summary>
	/// Turns an agent noun into a present participle half of the time, so compounds read as
	/// "Mast-Kisser" or "Mast-Kissing". GenerateName later checks whether the result ends in "ing"
	/// to decide whether the compound goes before or after the first name.
	/// </summary>
	private string UseVerb( string verb )
	{
		// NGUITools.RandomRange includes both bounds, so this is a coin toss. Half of the verbs
		// are returned exactly as listed.
		if ( NGUITools.RandomRange( 0, 1 ) == 0 )
		{
			return verb;
		}

		// Words ending "ier" swap those three letters for "ying". For example, "Defier" keeps
		// "Def" and becomes "Defying", and "Fancier" becomes "Fancying". The length test keeps
		// Substring from starting before index zero.
		if ( verb.Length > 3 && verb.Substring( verb.Length - 3 ) == "ier" )
		{
			return verb.Substring( 0, verb.Length - 3 ) + "ying";
		}

		// A word already ending in "ing", such as "Darling", is returned as it is rather than
		// getting a second suffix.
		if ( verb.Length > 3 && verb.Substring( verb.Length - 3 ) == "ing" )
		{
			return verb;
		}

		// generic verb
		return verb.Substring( 0, verb.Length - 2 ) + "ing";
	}

	/// <summary>
	/// Capitalises the first character and lowercases the rest, so "mast" becomes "Mast" and
	/// "LeBeau" becomes "Lebeau". GenerateName applies it to every part it places, so list entries
	/// with inner capitals lose them. Strings shorter than two characters, including the empty
	/// string, are returned untouched.
	/// </summary>
	private string Do1Cap( string str )
	{
		if ( str.Length < 2 )
		{
			return str;
		}

		// The whole tail is lowercased, including letters after a hyphen, so "Ha-Neul" becomes
		// "Ha-neul".
		return str.Substring( 0, 1 ).ToUpper() + str.Substring( 1 ).ToLower();
	}

	/// <summary>
	/// Tests whether a one-character string is a lowercase vowel. TryMakePiratey uses it to check
	/// the letters on each side of a candidate vowel. Uppercase vowels and "y" count as consonants
	/// here.
	/// </summary>
	private bool IsAVowel( string c )
	{
		if ( c == "a" || c == "e" || c == "i" || c == "o" || c == "u" )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns either the given name or a reshaped variant chosen at random. It collects candidates
	/// from suffix rules and a vowel swap, then picks one uniformly. Each rule group sits in its
	/// own try block with an empty catch, so an exception in one group only drops that group's
	/// candidates. The matching is case-sensitive on lowercase endings. For example, "Tom" ends
	/// "om" and yields "Tommy", while "Ben" ends "n" and yields "Bem".
	/// </summary>
	private string TryMakePiratey( string name )
	{
		// The original name is added five times before any variants. With "John", the rules add
		// "Johnny", "Johnner" and "Johm", so the unchanged name is returned 5 times in 8.
		List<string> options = new List<string>();
		options.Add( name );	// we want to bias towards real names
		options.Add( name );
		options.Add( name );
		options.Add( name );
		options.Add( name );

		// Starting offset for the last three characters. For names of three characters or fewer it
		// equals the length, so Substring returns the empty string and no three-letter rule can
		// match. For "Tom", n3 is 3 and only the two-letter rules apply.
		int n3 = ( name.Length > 3 ) ? name.Length - 3 : name.Length;
		// Starting offset for the last two characters. A two-character name gets its full length,
		// so Substring yields "" and nothing matches.
		int n2 = ( name.Length > 2 ) ? name.Length - 2 : name.Length;
		// Starting offset for the last character. Each rule group that follows is its own
		// if/else-if chain, so one name can collect candidates from the two-, three- and
		// one-letter groups together.
		int n1 = ( name.Length > 1 ) ? name.Length - 1 : name.Length;

		// vowel + 2nd
		try
		{
			// Only the first matching ending in this chain adds candidates. The stem is the name
			// without its last two letters. For example, "David" ends "id" and yields "Davey",
			// "Dave" and "Daveth".
			if ( name.Substring( n2 ) == "id" )
			{
				options.Add( name.Substring( 0, n2 ) + "ey" );
				options.Add( name.Substring( 0, n2 ) + "e" );
				options.Add( name.Substring( 0, n2 ) + "eth" );
			}
			else if ( name.Substring( n2 ) == "as" )
			{
				// "Thomas" yields "Thomath", "Thomash" and "Thomey".
				options.Add( name.Substring( 0, n2 ) + "ath" );
				options.Add( name.Substring( 0, n2 ) + "ash" );
				options.Add( name.Substring( 0, n2 ) + "ey" );
			}
			else if ( name.Substring( n2 ) == "in" )
			{
				// "Kevin" yields "Kever" and "Kevy". The one-letter group later adds "Kevim" as
				// well.
				options.Add( name.Substring( 0, n2 ) + "er" );
				options.Add( name.Substring( 0, n2 ) + "y" );
			}
			else if ( name.Substring( n2 ) == "om" )
			{
				// The stem plus "ommy" rebuilds the ending, so "Tom" becomes "Tommy".
				options.Add( name.Substring( 0, n2 ) + "ommy" );
			}
			else if ( name.Substring( n2 ) == "hn" )
			{
				// "John" gives "Johnny" and "Johnner"; the stem "Jo" keeps the original letters
				// before the ending.
				options.Add( name.Substring( 0, n2 ) + "hnny" );
				options.Add( name.Substring( 0, n2 ) + "hnner" );
			}
			else if ( name.Substring( n2 ) == "ex" )
			{
				// "Alex" becomes "Alegg".
				options.Add( name.Substring( 0, n2 ) + "egg" );
			}
			else if ( name.Substring( n2 ) == "nk" )
			{
				// "Frank" becomes "Frark".
				options.Add( name.Substring( 0, n2 ) + "rk" );
			}
			else if ( name.Substring( n2 ) == "ew" )
			{
				// "Andrew" yields "Andren" and "Andrem".
				options.Add( name.Substring( 0, n2 ) + "en" );
				options.Add( name.Substring( 0, n2 ) + "em" );
			}
			else if ( name.Substring( n2 ) == "se" )
			{
				// "Jose" yields "Joth", "Jon" and "Jom".
				options.Add( name.Substring( 0, n2 ) + "th" );
				options.Add( name.Substring( 0, n2 ) + "n" );
				options.Add( name.Substring( 0, n2 ) + "m" );
			}
			else if ( name.Substring( n2 ) == "th" )
			{
				// "Seth" yields "Sester" and "Seten".
				options.Add( name.Substring( 0, n2 ) + "ster" );
				options.Add( name.Substring( 0, n2 ) + "ten" );
			}
			else if ( name.Substring( n2 ) == "rk" )
			{
				// "Mark" yields "Marn" and "Marner".
				options.Add( name.Substring( 0, n2 ) + "rn" );
				options.Add( name.Substring( 0, n2 ) + "rner" );
			}
			else if ( name.Substring( n2 ) == "ke" )
			{
				// "Mike" becomes "Mikey".
				options.Add( name.Substring( 0, n2 ) + "key" );
			}
			else if ( name.Substring( n2 ) == "ob" )
			{
				// "Jacob" becomes "Jacey".
				options.Add( name.Substring( 0, n2 ) + "ey" );
			}
		}
		catch
		{}

		// vowel + 3rd
		try
		{
			// Three-letter endings, tested independently of the two-letter chain above. For
			// example, "Johnny" keeps "Joh" and becomes "Johnner".
			if ( name.Substring( n3 ) == "nny" )
			{
				options.Add( name.Substring( 0, n3 )+"nner" );
			}
			else if ( name.Substring( n3 ) == "iam" )
			{
				// "William" becomes "Willem".
				options.Add( name.Substring( 0, n3 )+"em" );
			}
			else if ( name.Substring( n3 ) == "mes" )
			{
				// "James" becomes "Jamey"; its two-letter ending "es" matched nothing earlier.
				options.Add( name.Substring( 0, n3 )+"mey" );
			}
			else if ( name.Substring( n3 ) == "les" )
			{
				// "Charles" becomes "Charlie".
				options.Add( name.Substring( 0, n3 )+"lie" );
			}
			else if ( name.Substring( n3 ) == "lie" )
			{
				// "Ollie" keeps "Ol" and becomes "Ollen".
				options.Add( name.Substring( 0, n3 )+"len" );
			}
			else if ( name.Substring( n3 ) == "las" )
			{
				// "Nicholas" yields "Nichonas" and "Nichomas" here. Its "as" ending has already
				// added "Nicholath", "Nicholash" and "Nicholey", so the unchanged name then wins
				// only 5 times in 10.
				options.Add( name.Substring( 0, n3 )+"nas" );
				options.Add( name.Substring( 0, n3 ) + "mas" );
			}
			else if ( name.Substring( n3 ) == "ael" )
			{
				// "Michael" keeps "Mich" and becomes "Michnas".
				options.Add( name.Substring( 0, n3 )+"nas" );
			}
		}
		catch
		{}

		// vowel + 1st
		try
		{
			// Single final letter. A final "n" becomes "m", so "Ben" becomes "Bem". The female
			// lists also reach this rule, as in "Jean" to "Jeam".
			if ( name.Substring( n1 ) == "n" )
			{
				options.Add( name.Substring( 0, n1 )+"m" );
			}
			else if ( name.Substring( n1 ) == "x" )
			{
				// "Max" yields "Mack" and "Maxen".
				options.Add( name.Substring( 0, n1 )+"ck" );
				options.Add( name.Substring( 0, n1 )+"xen" );
			}
		}
		catch
		{}

		// shuffle vowels
		try
		{
			// Collects the index of every lowercase vowel after the first character, in increasing
			// order. One interior vowel is then replaced with a random vowel or vowel pair, and
			// only when consonants sit on both sides.
			List<int> occurances = new List<int>();
			int idx = 0;
			int nextVowelLoc;
			int closestVowelOccurance;

			// Only lowercase vowels are searched for, so a capital first letter is never a
			// candidate for the swap.
			string[] vowels = new string[]{ "a", "e", "i", "o", "u" };
			// The swap draws any of these 23 strings. Because the single vowels are included, a
			// swap can put back the same vowel and simply add one more copy of the original name.
			string[] replacementVowels = new string[]{ "a", "e", "i", "o", "u", "ai", "ia", "ae", "ea", "ei", "ie", "ou", "uo", "ui", "iu", "oe", "oa", "eu", "ue", "io", "oi", "au", "ua" };

			// get occurances
			while ( idx < name.Length )
			{
				// Each search starts one past the previous hit. The first search starts at index
				// 1, so a vowel in the first position is never recorded.
				nextVowelLoc = idx;

				// The sentinel value 999 marks "no vowel found". It also ends the loop, because
				// the outer while stops once idx reaches or passes the name's length.
				closestVowelOccurance = 999;
				foreach ( string vowel in vowels )
				{
					// Each vowel letter is searched separately, and the smallest hit wins. That
					// finds the next vowel of any kind, so the list stays sorted and the loop
					// always moves forward.
					int vowelOccurance = name.IndexOf ( vowel, nextVowelLoc + 1 );
					if ( vowelOccurance > -1 && vowelOccurance < closestVowelOccurance )
					{
						closestVowelOccurance = vowelOccurance;
					}
				}

				// For "Barnabas" the loop records the vowels at indices 1, 4 and 6, then stops
				// when no vowel follows index 6.
				if ( closestVowelOccurance < 999 )
				{
					occurances.Add( closestVowelOccurance );
				}

				// idx only grows, because every hit lies after the previous one, and the sentinel
				// jumps past the end. The loop therefore ends after one pass per vowel plus one.
				idx = closestVowelOccurance;
			}

			// At least two recorded vowels are required. The random pick below starts at position
			// 1 of the list, so the first recorded vowel is never swapped. "John" records only its
			// "o" and gets no swap.
			if ( occurances.Count > 1 )
			{
				// RandomRange includes both bounds, so any recorded vowel except the first can be
				// chosen. For "Barnabas" the choice is the vowel at index 4 or at index 6.
				int cutPoint = occurances[ NGUITools.RandomRange( 1, occurances.Count - 1 ) ];

				// if not sandwiched, replace vowel
				if ( !IsAVowel( name.Substring( cutPoint - 1, 1 ) ) && cutPoint < name.Length - 1 && !IsAVowel( name.Substring( cutPoint + 1, 1 ) ) )
				{
					// The vowel is replaced only when both neighbours are consonants and it is not
					// the last character. The length test runs before the look-ahead, so the index
					// after cutPoint exists. In "Barnabas", index 4 sits between "n" and "b" and
					// can become, say, "Barnoubas". Index 6 sits between "b" and "s" and can also
					// be swapped.
					options.Add ( name.Substring(0, cutPoint) + replacementVowels[ NGUITools.RandomRange( 0, replacementVowels.Length - 1 ) ] + name.Substring(cutPoint + 1) );
				}
			}
		}
		catch
		{}

		// Every candidate is equally likely. If nothing was added, all five entries are the
		// original name and it is returned unchanged.
		return options[ NGUITools.RandomRange( 0, options.Count-1 ) ];
	} // TryMakePiratey

	/// <summary>
	/// Returns one entry chosen uniformly from a single list. If a second list is given, it returns
	/// one entry chosen uniformly from both lists taken together as one sequence. Each word, not
	/// each list, has the same chance, so a longer list supplies proportionally more picks.
	/// </summary>
	private string PickList( string[] strList, string[] strList2 = null )
	{
		if ( strList2 == null )
		{
			// NGUITools.RandomRange includes the upper bound, so passing Length-1 covers every
			// valid index and never goes past the end.
			return strList[ NGUITools.RandomRange( 0, strList.Length-1 ) ];
		}

		// One index covers both lists. For m_IdeaNouns_Villainous (20 entries) followed by
		// m_IdeaNouns_Sad (16 entries), it runs from 0 to 35.
		int idx = NGUITools.RandomRange( 0, strList.Length + strList2.Length - 1 );

		// An index past the first list's last slot belongs to the second list.
		if ( idx > strList.Length - 1 )
		{
			// Subtracting the first list's length maps the combined index into the second list. In
			// the example above, index 25 becomes index 5 of m_IdeaNouns_Sad, which is "pain".
			return strList2[ idx - strList.Length ]; // remove offset
		}

		// primary
		return strList[ idx ];

	} // PickList

	/// <summary>
	/// Builds a display name and retries until its length is at most MaxPlayerNameLength. It stops
	/// after 50 passes and then returns "Matey". Each pass redraws every part: first name, verb,
	/// adjectives, nouns and layout. A non-empty firstname is used as given, apart from Do1Cap, and
	/// never goes through TryMakePiratey. A firstname of 17 or more characters can never fit,
	/// because even the shortest layouts add an adjective of at least three letters plus a space.
	/// </summary>
	public string GenerateName( PirateSex sex, PirateEmotion type = PirateEmotion.Heroic, string firstname = "", bool doesLove = true, PirateInterests interest = PirateInterests.Ships )
	{
		// success becomes true only when a pass produces a name short enough to keep. The pass
		// counter caps the loop, so a name that can never fit still ends after 50 passes.
		bool success = false;
		int numIterations = 0;
		string pirateName = string.Empty;
		while ( !success && numIterations < 50 )
		{
			string voice = string.Empty;
			// Only the exact empty string triggers a random first name. Any other value, even
			// whitespace, becomes the first name on every pass.
			if ( firstname != string.Empty )
			{
				voice = firstname;
			}
			else
			{
				// Male and Female each use their own list. Every other PirateSex value takes the
				// combined draw in the else branch.
				if ( sex == PirateSex.Male )
				{
					voice = PickList( m_maleNames );
				}
				else if ( sex == PirateSex.Female )
				{
					voice = PickList( m_femaleNames );
				}
				else
				{
					// Female names come first in the combined pool. Each name is equally likely,
					// so the larger list supplies the larger share.
					voice = PickList( m_femaleNames, m_maleNames );
				}

				// make voice piratey!
				if ( NGUITools.RandomRange( 0, 3 ) == 0 )
				{
					// NGUITools.RandomRange includes both ends, so comparing to 0 out of 0 to 3
					// gives a one-in-four chance that a randomly chosen name is reshaped.
					voice = TryMakePiratey( voice );
				}
			}
			// Capitalises only the first letter and lowercases the rest. Names with inner capitals
			// or hyphenated parts lose those capitals here, as in "LeBeau" to "Lebeau".
			voice = Do1Cap( voice );

			string verb = string.Empty;
			// doesLove selects the verb family. For the Ideas interest it also decides whether the
			// noun matches the pirate's emotion or opposes it.
			if ( doesLove )
			{
				// UseVerb returns either the listed word or an "-ing" form. The layouts below
				// check which one came back.
				verb = UseVerb( PickList( m_FancyVerbs ) );
			}
			else
			{
				// Vanquishing verbs pair with opposing idea nouns in the Ideas branch, so a Heroic
				// vanquisher can come out as something like "Evil-Smiter".
				verb = UseVerb( PickList( m_VanquishVerbs ) );
			}

			string adjective = string.Empty;
			string noun = string.Empty;

			// adjective
			if ( type == PirateEmotion.Villainous )
			{
				adjective = PickList( m_VillainAdjectives );
			}
			else if ( type == PirateEmotion.Foolish )
			{
				adjective = PickList( m_FoolishAdjectives );
			}
			else if ( type == PirateEmotion.Sad )
			{
				adjective = PickList( m_SadAdjectives );
			}
			else
			{
				// Heroic is the only case not tested explicitly, so any unexpected emotion value
				// also lands on the heroic list.
				adjective = PickList( m_HeroicAdjectives );
			}
			// Drawn on every pass even though only the one-in-six branch uses it. The draw still
			// advances the shared random state.
			string backupAdjective = PickList( m_GenericAdjectives );

			// noun
			if ( interest == PirateInterests.Ships )
			{
				noun = PickList( m_ShipNouns );
			}
			else if ( interest == PirateInterests.Animals )
			{
				noun = PickList( m_AnimalNouns );
			}
			else if ( interest == PirateInterests.Ideas )
			{
				// Loving pirates get idea nouns that match their own emotion. Vanquishing pirates
				// get nouns from the opposing sets, so the noun names what they fight against.
				if ( doesLove )
				{
					if ( type == PirateEmotion.Heroic )
					{
						noun = PickList( m_IdeaNouns_Heroic );
					}
					else if ( type == PirateEmotion.Villainous )
					{
						noun = PickList( m_IdeaNouns_Villainous );
					}
					else if ( type == PirateEmotion.Foolish )
					{
						noun = PickList( m_IdeaNouns_Foolish );
					}
					else if ( type == PirateEmotion.Sad )
					{
						noun = PickList( m_IdeaNouns_Sad );
					}
				}
				else
				{
					if ( type == PirateEmotion.Heroic )
					{
						// Merged pool of 36 villainous and sad ideas; each word has a 1 in 36
						// chance.
						noun = PickList( m_IdeaNouns_Villainous, m_IdeaNouns_Sad );
					}
					else if ( type == PirateEmotion.Villainous )
					{
						// A vanquishing villain opposes heroic and happy ideas, drawn as one
						// merged pool.
						noun = PickList( m_IdeaNouns_Heroic, m_IdeaNouns_Happy );
					}
					else if ( type == PirateEmotion.Foolish )
					{
						// The only vanquishing case that uses a single list.
						noun = PickList( m_IdeaNouns_NotFoolish );
					}
					else if ( type == PirateEmotion.Sad )
					{
						// Happy ideas fill the first part of the merged pool and the NotFoolish
						// words the rest.
						noun = PickList( m_IdeaNouns_Happy, m_IdeaNouns_NotFoolish );
					}
				}
			}
			else
			{
				// Covers the Pirates value and any value beyond Ideas. The direct index with an
				// inclusive upper bound gives the same uniform pick as PickList.
				noun = m_PirateNouns[ NGUITools.RandomRange( 0 , m_PirateNouns.Length - 1 ) ];
			}

			// Drawn on every pass. It replaces the interest noun in the one-in-six branch below
			// and in layouts 7 and 8.
			string backupNoun = m_GenericNouns[ NGUITools.RandomRange( 0 , m_GenericNouns.Length - 1 ) ];

			// RandomRange(0, 5) has six outcomes, so one pass in six uses only the generic
			// adjective and noun and never uses the verb.
			if ( NGUITools.RandomRange( 0, 5 ) == 0 )
			{
				// Both backups replace the emotion- and interest-based words, so this branch
				// ignores the emotion, the interest and the verb entirely.
				adjective = backupAdjective;
				noun = backupNoun;

				// two adjectives
				int option2 = NGUITools.RandomRange( 0, 3 );
				// The draw gives 0 to 3 inclusive, so each of the four layouts below has a
				// one-in-four chance.
				switch ( option2 )
				{
				case 0:
					// Title form, for example "Jack the Old".
					pirateName = voice + " the " + Do1Cap( adjective );
					break;
				case 1:
					// Prefix form, for example "Old Jack".
					pirateName = Do1Cap( adjective ) + " " + voice;
					break;
				case 2:
					// Compound after the name, for example "Jack Red-Beard".
					pirateName = voice + " " + Do1Cap( adjective ) + "-" + Do1Cap( noun );
					break;
				case 3:
					// Compound before the name, for example "Red-Beard Jack".
					pirateName = Do1Cap( adjective ) + "-" + Do1Cap( noun ) + " " + voice;
					break;
				default:
					break;
				}
			}
			else
			{
				// Ten layouts, 0 to 9, each with a one-in-ten chance. Layouts 2 to 4 share one
				// body, so that arrangement comes up three times in ten.
				int option = NGUITools.RandomRange( 0, 9 );
				switch ( option )
				{
				case 0:
					// Title form using the emotion adjective, for example "Jack the Bold".
					pirateName = voice + " the " + Do1Cap( adjective );
					break;
				case 1:
					// Prefix form using the emotion adjective, for example "Bold Jack".
					pirateName = Do1Cap( adjective ) + " " + voice;
					break;
				case 2:
				case 3:
				case 4:
					// The "ing" test decides word order. A participle compound reads well before
					// the name, while an agent noun reads well after it.
					if ( verb.Length > 3 && verb.Substring( verb.Length - 3 ) == "ing" )
					{
						// For example, noun "mast" with verb "Kissing" gives "Mast-Kissing Jack",
						// 17 characters including the space and hyphen.
						pirateName = Do1Cap( noun ) + "-" + Do1Cap( verb ) + " " + voice;
					}
					else
					{
						// For example, "Jack Mast-Kisser", 16 characters, which passes the length
						// limit.
						pirateName = voice + " " + Do1Cap( noun ) + "-" + Do1Cap( verb );
					}
					break;
				case 5:
				case 6:
					// Always puts the compound first, whichever verb form came back. "Mast-Kisser
					// Jack" is 4+1+6+1+4 = 16 characters.
					pirateName = Do1Cap( noun ) + "-" + Do1Cap( verb ) + " " + voice;
					break;
				case 7:
					// Layouts 7 and 8 pair the emotion adjective with the generic backup noun
					// rather than the interest noun.
					noun = backupNoun;
					pirateName = voice + " " + Do1Cap( adjective ) + "-" + Do1Cap( noun );
					break;
				case 8:
					// Mirror of layout 7, with the compound placed before the name.
					noun = backupNoun;
					pirateName = Do1Cap( adjective ) + "-" + Do1Cap( noun ) + " " + voice;
					break;
				case 9:
					// Falls back to the compound-first form when the verb ends in "ing". Otherwise
					// it builds the longest four-part layout.
					if ( verb.Length > 3 && verb.Substring( verb.Length - 3 ) == "ing" )
					{
						pirateName = Do1Cap( noun ) + "-" + Do1Cap( verb ) + " " + voice;
					}
					else
					{
						// This four-part form, for example "Bold Jack Mast-Kisser", adds an
						// adjective, two spaces and a hyphen around the name. It is the layout
						// most likely to exceed the 20-character limit and force another pass.
						pirateName = Do1Cap( adjective ) + " " + voice + " " + Do1Cap( noun ) + "-" + Do1Cap( verb );
					}
					break;
				default:
					break;
				}
			}

			// Counted after the layout is built, so the 50-pass limit includes the pass that
			// succeeds.
			numIterations++;

			// Length counts spaces and hyphens. "Mast-Kisser Jack" at 16 characters is kept, while
			// a 21-character result is not.
			if ( pirateName.Length <= PirateNameGenerator.MaxPlayerNameLength )
			{
				success = true;
			}
			else
			{
				// An overlong name is replaced so that, if this was the fiftieth pass, the method
				// still returns a short name. On earlier passes the value is overwritten by the
				// next layout.
				pirateName = "Matey";
			}
		}

		// Either a name of at most MaxPlayerNameLength characters or "Matey". The result is never
		// longer than the limit.
		return pirateName;
	} // GenerateName

	#region static util

	/// <summary>
	/// Produces a random name for the given sex that already passes IsValidNickname, or the empty
	/// string if 100 attempts all fail. Each attempt randomises interest, emotion and verb family
	/// and always lets GenerateName pick the first name. A "Matey" fallback is itself a valid
	/// nickname, so it ends the search as a success.
	/// </summary>
	public static string GenerateCompletelyRandomName( PirateNameGenerator.PirateSex pirateSex )
	{
		// GenerateName reads no instance state, so a single fresh instance serves every attempt.
		PirateNameGenerator gen = new PirateNameGenerator();

		// attempt up to 100 times to generate an acceptable name (this is to prevent an infinite loop)
		bool isASuccess = false;
		string proposedPlayerName = String.Empty;
		int attemptCount = 0;
		// The attempt cap bounds the loop even if validation could never succeed for this sex.
		while ( !isASuccess && attemptCount < 100 )
		{
			attemptCount++;
			// Uses the static helpers, so each attempt can land on any interest and any emotion,
			// each with a one-in-four chance.
			PirateNameGenerator.PirateInterests randomInterest = PirateNameGenerator.RandomInterest;
			PirateNameGenerator.PirateEmotion randomEmotion = PirateNameGenerator.RandomEmotion;
			// RandomRange includes both ends, so the two outcomes are equally likely and half the
			// attempts use the loving verbs.
			bool randomDoesLove = ( NGUITools.RandomRange( 0, 1 ) == 0 ) ? true : false;

			// generate name
			proposedPlayerName = gen.GenerateName ( pirateSex, randomEmotion, string.Empty, randomDoesLove, randomInterest );
			// IsValidNickname rejects any name that differs from its prepared form. Preparing
			// first means stray or doubled spaces are cleaned up instead of failing the check.
			proposedPlayerName = PirateNameGenerator.PrepareForNameCheck( proposedPlayerName );

			// check the name is well-formed
			isASuccess = PirateNameGenerator.IsValidNickname( proposedPlayerName );
		}

		// After 100 failures the loop exits with the last rejected name still stored, so it has to
		// be replaced with the empty string here.
		if ( !isASuccess )
		{
			// An empty result signals failure; the empty string can never pass IsValidNickname.
			return String.Empty;
		}

		// found an acceptable name
		return proposedPlayerName;
	}

	/// <summary>
	/// Normalises a name for validation: trims whitespace at both ends and collapses every interior
	/// whitespace run, tabs and newlines included, into one space. For example, "  Jack   the\tBold
	/// " becomes "Jack the Bold". IsValidNickname also uses it as the test for whether a name is
	/// already normalised.
	/// </summary>
	public static string PrepareForNameCheck( string text )
	{
		string returnText = text;

		// Null and empty input are returned as they are, so this never throws on null.
		if ( !String.IsNullOrEmpty( returnText ) )
		{
			// trim
			returnText = returnText.Trim();

			// sanitize multiple spaces
			returnText = System.Text.RegularExpressions.Regex.Replace( returnText, @"\s+", " " );
		}

		// The result is never longer than the input, because trimming and collapsing only remove
		// characters or replace a run with one space.
		return returnText;
	}

	/// <summary>
	/// Returns true only if the name is non-empty and already normalised. Its length must be from
	/// MinPlayerNameLength to MaxPlayerNameLength. It must start with an ASCII letter and continue
	/// with word characters, hyphens or spaces. It must also contain a run of at least
	/// MinPlayerNameLength ASCII letters or digits. For example, "Mast-Kissing Jack" passes, while
	/// " Jack" fails the normalisation check.
	/// </summary>
	public static bool IsValidNickname( string nickname )
	{
		// Starts false and becomes true only when every nested check passes, so any early failure
		// returns false.
		bool isValid = false;

		// Null and empty names fail here before any regex runs.
		if ( !String.IsNullOrEmpty( nickname ) )
		{
			// A name with leading or trailing whitespace, doubled spaces or any tab or newline
			// differs from its prepared form and fails. This also stops a trailing newline from
			// slipping past the "$" anchor below.
			if ( nickname == PrepareForNameCheck( nickname ) )
			{
				// Both limits are inclusive: 2 characters passes and 21 fails.
				if ( PirateNameGenerator.MinPlayerNameLength <= nickname.Length &&
					 nickname.Length <= PirateNameGenerator.MaxPlayerNameLength )
				{
					// The first character must be an ASCII letter. After it, the pattern needs one
					// or more characters, each a \w character, a hyphen or a space. In .NET, \w
					// also matches non-ASCII letters and digits and the underscore. A name
					// starting with an accented letter fails, while one with accents later can
					// pass.
					System.Text.RegularExpressions.Regex regexStartingLetterAndAlphaNumeric = new System.Text.RegularExpressions.Regex( "^[a-zA-Z][\\w\\- ]+$" );

					// The doubled braces in the format string escape to literal braces, so with a
					// minimum of 2 the pattern becomes "[a-zA-Z0-9]{2,}". It needs two adjacent
					// ASCII alphanumerics anywhere in the name.
					System.Text.RegularExpressions.Regex regexAlphaNumericRequired = new System.Text.RegularExpressions.Regex( string.Format ( "[a-zA-Z0-9]{{{0},}}",
						PirateNameGenerator.MinPlayerNameLength ) );

					// Both patterns must match. "A-B" satisfies the first but has no two touching
					// alphanumerics, so it fails, while "Jo" passes both.
					isValid = regexStartingLetterAndAlphaNumeric.IsMatch( nickname ) && regexAlphaNumericRequired.IsMatch( nickname );
				} // min and max
			} // preparedName == nickname
		} // !String.IsNullOrEmpty

		// Both regexes are built fresh on each call, so the result depends only on the argument
		// and the two length constants.
		return isValid;
	}

	#endregion

} // PirateNameGenerator
