-- The database behind RalraVex.Data.Model, for PostgreSQL: the tables that the code and the procedures
-- read and write, and one function for each procedure that the code calls, named as the code names it.
-- Objects are unquoted, so their names are case-insensitive as on SQL Server.
CREATE SCHEMA IF NOT EXISTS dbo;
SET search_path = dbo, public;

CREATE TABLE departman (kodu text PRIMARY KEY, adi text);
CREATE TABLE masa (id serial PRIMARY KEY, depkodu text REFERENCES departman, masano text, masagrup text,
    sezlong boolean NOT NULL DEFAULT false);
CREATE TABLE parametreler (uygulamamodu integer NOT NULL, usesezlong text, usecart text, useadd text, usecallgarson text);
CREATE TABLE odemeturu (odemeturu text PRIMARY KEY, odemeadi text, dept text);
CREATE TABLE garsongrup (ggrupid serial PRIMARY KEY, grupadi text, maxusercount integer);
CREATE TABLE garsonyetki (gyetkiid serial PRIMARY KEY, ggrupid integer REFERENCES garsongrup, islemadi text, yetkivar integer);
CREATE TABLE garson (id serial PRIMARY KEY, gkodu text, gadi text, gsifre text, depkodu text, gyetki text,
    ggrupid integer REFERENCES garsongrup, elpos boolean, pos boolean, signalid text, yazarkasasira integer,
    sonsifretarihi timestamp);
CREATE TABLE garsonmsg (id serial PRIMARY KEY, garsonid integer, fiscounter integer, masano text, mesaj text, statu integer);
CREATE TABLE stokgrup (stokgrupid serial PRIMARY KEY, kodu text, adi text, turu text);
CREATE TABLE stok (stokid serial PRIMARY KEY, stokgrupid integer REFERENCES stokgrup, kodu text, adi text,
    sfiyat double precision, sfiyat1 double precision, birim text, sdepart text, stokresim text, kalori text,
    hazirlik text, ekbilgi text, pisirmesure double precision, pisirmesicaklik double precision,
    sunumsure double precision, sunumsicaklik double precision, posturu text, ggrup text);
CREATE TABLE ufiyat (id serial PRIMARY KEY, stokid integer REFERENCES stok, depart text, fiyat double precision);
CREATE TABLE ozellik (ozellikid serial PRIMARY KEY, adi text, fiyati double precision, stokid integer REFERENCES stok, kodu text);
-- A bill (adisyon) is open while statu is 0 and closed at 1; its lines are adisyonsatir, its payments odeme.
CREATE TABLE adisyon (fiscounter serial PRIMARY KEY, fisno integer, depkodu text, masano text,
    tarih timestamp NOT NULL DEFAULT now(), asaati timestamp NOT NULL DEFAULT now(), garsonid integer,
    yazcount integer NOT NULL DEFAULT 0, statu integer NOT NULL DEFAULT 0);
CREATE TABLE adisyonsatir (counter serial PRIMARY KEY, fiscounter integer REFERENCES adisyon, stokid integer,
    aciklama text, adet double precision, birimfiyat double precision, tutar double precision, dovizkodu text,
    yaz boolean, garsonkodu text, barkod text, h integer, sip boolean, indoran double precision, indid text,
    ggrup text, hhour boolean, zayii boolean, gonderildi boolean NOT NULL DEFAULT false, servis integer,
    saat timestamp DEFAULT now(), beklet integer, ilkfiscounter integer, indcode text, maliyet double precision,
    sezlong boolean NOT NULL DEFAULT false);
CREATE TABLE odeme (id serial PRIMARY KEY, fiscounter integer REFERENCES adisyon, odemeturu text,
    tutar double precision, kartno text, odano text, tarih timestamp NOT NULL DEFAULT now());
CREATE TABLE misafir (kno text, odano text, misafiradi text, vip text, gelis date, ayrilis date,
    bakiye double precision, "limit" double precision);

-- The open bill of a table in a department.
CREATE FUNCTION acik_adisyon(p_depkodu text, p_masano text) RETURNS integer LANGUAGE sql STABLE AS $$
    SELECT fiscounter FROM adisyon WHERE depkodu = p_depkodu AND masano = p_masano AND statu = 0
    ORDER BY fiscounter LIMIT 1 $$;

-- Sign-in: the waiter of that department with that password, with the group name and user limit.
CREATE FUNCTION mpos_garsongiris(depkod text, sifre text) RETURNS TABLE (maxusercount integer, grupadi text,
    gkodu text, gadi text, gsifre text, depkodu text, id integer, gyetki text, ggrupid integer, elpos boolean,
    pos boolean, signalid text, yazarkasasira integer, sonsifretarihi timestamp) LANGUAGE sql AS $$
    SELECT gg.maxusercount, gg.grupadi, g.gkodu, g.gadi, g.gsifre, g.depkodu, g.id, g.gyetki, g.ggrupid, g.elpos,
        g.pos, g.signalid, g.yazarkasasira, g.sonsifretarihi
    FROM garson g LEFT JOIN garsongrup gg ON gg.ggrupid = g.ggrupid
    WHERE g.depkodu = $1 AND g.gsifre = $2 ORDER BY g.id $$;

CREATE FUNCTION mpos_garsongrupyetki(garsongrupid integer) RETURNS TABLE (gyetkiid integer, ggrupid integer,
    islemadi text, yetkivar integer) LANGUAGE sql AS $$
    SELECT y.gyetkiid, y.ggrupid, y.islemadi, y.yetkivar FROM garsonyetki y WHERE y.ggrupid = $1 ORDER BY y.gyetkiid $$;

-- The department's tables, each with its open bill (if any) and that bill's line count.
CREATE FUNCTION mpos_masalistesi(depkod text) RETURNS TABLE (masano text, masagrup text, statu integer,
    fiscounter integer, toplam double precision, asaati timestamp, yazcount integer, sezlong boolean,
    satirsayi integer) LANGUAGE sql AS $$
    SELECT m.masano, m.masagrup, a.statu, a.fiscounter,
        (SELECT sum(s.tutar) FROM adisyonsatir s WHERE s.fiscounter = a.fiscounter), a.asaati, a.yazcount, m.sezlong,
        (SELECT count(*)::integer FROM adisyonsatir s WHERE s.fiscounter = a.fiscounter)
    FROM masa m LEFT JOIN adisyon a ON a.fiscounter = acik_adisyon(m.depkodu, m.masano)
    WHERE m.depkodu = $1 ORDER BY m.id $$;

CREATE FUNCTION mpos_odemeturleri() RETURNS TABLE (odemeturu text, odemeadi text, dept text) LANGUAGE sql AS $$
    SELECT o.odemeturu, o.odemeadi, o.dept FROM odemeturu o ORDER BY o.odemeturu $$;

CREATE FUNCTION mpos_parametreler() RETURNS TABLE (uygulamamodu integer, usesezlong text, usecart text,
    useadd text, usecallgarson text) LANGUAGE sql AS $$
    SELECT p.uygulamamodu, p.usesezlong, p.usecart, p.useadd, p.usecallgarson FROM parametreler p $$;

CREATE TYPE urunekle_sonuc AS (fiscounter integer, masano text);
CREATE TYPE hesapgoster_satir AS (fiscounter integer, tarih timestamp, fisno integer, masano text,
    toplam double precision, stoplam double precision, asaati timestamp, urunid integer, urunadi text,
    adet double precision, birimfiyat double precision, aciklama text, yazcount integer, h integer, sezlong boolean,
    dovizkodu text, odenen double precision);

-- Adds a line to the table's open bill, opening the bill first when the table has none.
CREATE FUNCTION mpos_urunekle(depkodu text, masano text, urunid integer, adet double precision,
    fiyat double precision, dovizkodu text, ozellik text, garsonid integer, sezlongdurum boolean, kisino integer)
    RETURNS SETOF urunekle_sonuc LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE f integer := acik_adisyon($1, $2);
BEGIN
    IF f IS NULL THEN
        INSERT INTO adisyon (fisno, depkodu, masano, garsonid)
        VALUES ((SELECT coalesce(max(fisno), 0) + 1 FROM adisyon), $1, $2, $8) RETURNING fiscounter INTO f;
    END IF;
    INSERT INTO adisyonsatir (fiscounter, stokid, aciklama, adet, birimfiyat, tutar, dovizkodu, garsonkodu, h, sezlong)
    VALUES (f, $3, $7, $4, $5, $4 * $5, $6, (SELECT g.gkodu FROM garson g WHERE g.id = $8), coalesce($10, 0),
        coalesce($9, false));
    RETURN QUERY SELECT f, $2;
END $$;

-- The lines of the table's open bill; the bill's totals (with and without discount) and payments on each.
CREATE FUNCTION mpos_hesapgoster(depkodu text, masano text) RETURNS SETOF hesapgoster_satir LANGUAGE sql AS $$
    SELECT a.fiscounter, a.tarih, a.fisno, a.masano,
        (SELECT sum(x.tutar * (1 - coalesce(x.indoran, 0) / 100)) FROM adisyonsatir x WHERE x.fiscounter = a.fiscounter),
        (SELECT sum(x.tutar) FROM adisyonsatir x WHERE x.fiscounter = a.fiscounter),
        a.asaati, s.stokid, st.adi, s.adet, s.birimfiyat, coalesce(s.aciklama, ''), a.yazcount, coalesce(s.h, 0),
        s.sezlong, coalesce(s.dovizkodu, 'TL'),
        (SELECT coalesce(sum(o.tutar), 0) FROM odeme o WHERE o.fiscounter = a.fiscounter)
    FROM adisyon a JOIN adisyonsatir s ON s.fiscounter = a.fiscounter LEFT JOIN stok st ON st.stokid = s.stokid
    WHERE a.fiscounter = acik_adisyon($1, $2) ORDER BY s.counter $$;

CREATE FUNCTION mpos_odemeekle(depkodu text, masano text, odemeturu text, tutar double precision, kartno text,
    odano text) RETURNS TABLE (sonuc text) LANGUAGE plpgsql AS $$
DECLARE f integer := acik_adisyon($1, $2);
BEGIN
    IF f IS NULL THEN
        RETURN QUERY SELECT 'Açık hesap bulunamadı';
        RETURN;
    END IF;
    INSERT INTO odeme (fiscounter, odemeturu, tutar, kartno, odano) VALUES (f, $3, $4, $5, $6);
    RETURN QUERY SELECT 'Ödeme Eklendi';
END $$;

CREATE FUNCTION mpos_hesapkapat(depkodu text, masano text) RETURNS TABLE (sonuc text) LANGUAGE sql AS $$
    UPDATE adisyon SET statu = 1 WHERE fiscounter = acik_adisyon($1, $2) RETURNING 'Hesap kapatıldı' $$;

-- Counts a print of the bill; answers the bill it printed.
CREATE FUNCTION mpos_adisyonyazdir(fiscounter integer) RETURNS TABLE (yazdirilan integer) LANGUAGE sql AS $$
    UPDATE adisyon SET yazcount = yazcount + 1 WHERE fiscounter = $1 RETURNING fiscounter $$;

-- Moves the open bill to the new table (in the new department when one is given); onto the new table's
-- open bill when it has one.
CREATE FUNCTION mpos_masatransfer(eskimasano text, eskimasadepkodu text, yenimasano text, yenimasadepkodu text)
    RETURNS TABLE (fiscounter integer) LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE
    dep text := coalesce($4, $2);
    src integer := acik_adisyon($2, $1);
    dst integer := acik_adisyon(dep, $3);
BEGIN
    IF src IS NULL THEN
        RAISE EXCEPTION '% numaralı masanın açık hesabı yok.', $1;
    END IF;
    IF dst IS NULL THEN
        UPDATE adisyon SET depkodu = dep, masano = $3 WHERE fiscounter = src;
        RETURN QUERY SELECT src;
    ELSE
        UPDATE adisyonsatir SET fiscounter = dst, ilkfiscounter = coalesce(ilkfiscounter, src) WHERE fiscounter = src;
        UPDATE odeme SET fiscounter = dst WHERE fiscounter = src;
        UPDATE adisyon SET statu = 1 WHERE fiscounter = src;
        RETURN QUERY SELECT dst;
    END IF;
END $$;

-- Moves a quantity of one product from one table's open bill to another's (table numbers alone); a bill
-- left without lines is closed. Answers the product's lines on the new table.
CREATE FUNCTION mpos_uruntransfer(eskimasano text, yenimasano text, stokid integer, adet double precision)
    RETURNS SETOF adisyonsatir LANGUAGE plpgsql AS $$
#variable_conflict use_column
DECLARE
    src integer := (SELECT a.fiscounter FROM adisyon a WHERE a.masano = $1 AND a.statu = 0 ORDER BY a.fiscounter LIMIT 1);
    dst integer := (SELECT a.fiscounter FROM adisyon a WHERE a.masano = $2 AND a.statu = 0 ORDER BY a.fiscounter LIMIT 1);
    kalan double precision := $4;
    line adisyonsatir;
BEGIN
    IF src IS NULL THEN
        RAISE EXCEPTION '% numaralı masanın açık hesabı yok.', $1;
    END IF;
    IF dst IS NULL THEN
        INSERT INTO adisyon (fisno, depkodu, masano, garsonid)
        SELECT (SELECT coalesce(max(fisno), 0) + 1 FROM adisyon), a.depkodu, $2, a.garsonid FROM adisyon a
        WHERE a.fiscounter = src RETURNING fiscounter INTO dst;
    END IF;
    FOR line IN SELECT * FROM adisyonsatir s WHERE s.fiscounter = src AND s.stokid = $3 ORDER BY s.counter LOOP
        EXIT WHEN kalan <= 0;
        IF line.adet <= kalan THEN
            UPDATE adisyonsatir SET fiscounter = dst, ilkfiscounter = coalesce(ilkfiscounter, src) WHERE counter = line.counter;
            kalan := kalan - line.adet;
        ELSE
            UPDATE adisyonsatir SET adet = adet - kalan, tutar = (adet - kalan) * birimfiyat WHERE counter = line.counter;
            INSERT INTO adisyonsatir (fiscounter, stokid, aciklama, adet, birimfiyat, tutar, dovizkodu, garsonkodu, h,
                sezlong, gonderildi, ilkfiscounter)
            VALUES (dst, line.stokid, line.aciklama, kalan, line.birimfiyat, kalan * line.birimfiyat, line.dovizkodu,
                line.garsonkodu, line.h, line.sezlong, line.gonderildi, src);
            kalan := 0;
        END IF;
    END LOOP;
    IF NOT EXISTS (SELECT 1 FROM adisyonsatir s WHERE s.fiscounter = src) THEN
        UPDATE adisyon SET statu = 1 WHERE fiscounter = src;
    END IF;
    RETURN QUERY SELECT * FROM adisyonsatir s WHERE s.fiscounter = dst AND s.stokid = $3 ORDER BY s.counter;
END $$;

-- Marks a bill line as sent to the waiter.
CREATE FUNCTION mpos_updatenotification(satircounter integer) RETURNS TABLE (gonderilen integer) LANGUAGE sql AS $$
    UPDATE adisyonsatir SET gonderildi = true WHERE counter = $1 RETURNING counter $$;

-- The lines of open bills that the waiter with that code ordered and that are not yet marked sent.
CREATE FUNCTION mpos_hazirsiparisler(garsonkodu text) RETURNS TABLE (fiscounter integer, satircounter integer,
    masano text, urun text, adet double precision, gonderildi boolean) LANGUAGE sql AS $$
    SELECT a.fiscounter, s.counter, a.masano, st.adi, s.adet, s.gonderildi
    FROM adisyonsatir s JOIN adisyon a ON a.fiscounter = s.fiscounter LEFT JOIN stok st ON st.stokid = s.stokid
    WHERE s.garsonkodu = $1 AND a.statu = 0 AND NOT s.gonderildi ORDER BY s.counter $$;

-- 1 when the waiter may act on the table: nobody has an open bill on it, or the waiter opened it; else 0.
CREATE FUNCTION mpos_masayetkilisi(garsonid text, masano text) RETURNS TABLE (sonuc integer) LANGUAGE sql AS $$
    SELECT CASE WHEN bool_and(a.garsonid::text = $1) IS NOT FALSE THEN 1 ELSE 0 END
    FROM adisyon a WHERE a.masano = $2 AND a.statu = 0 $$;

-- The department's menu as XML: GRUPLAR/GRUP (GKODU, GADI, STOKLAR/STOK with SADI, SID, F price, D currency),
-- menu groups only, each product priced for that department.
CREATE FUNCTION mpos_urunlist(depkodu text) RETURNS TABLE (urunler xml) LANGUAGE sql AS $$
    SELECT xmlelement(name "GRUPLAR", xmlagg(g.grup ORDER BY g.kodu)) FROM (
        SELECT sg.kodu, xmlelement(name "GRUP", xmlforest(sg.kodu AS "GKODU", sg.adi AS "GADI"),
            xmlelement(name "STOKLAR", xmlagg(xmlelement(name "STOK", xmlforest(s.adi AS "SADI", s.stokid AS "SID",
                coalesce(u.fiyat, s.sfiyat1) AS "F", s.birim AS "D")) ORDER BY s.stokid))) AS grup
        FROM stokgrup sg JOIN stok s ON s.stokgrupid = sg.stokgrupid
            LEFT JOIN ufiyat u ON u.stokid = s.stokid AND u.depart = $1
        WHERE sg.turu = 'URUN' AND (s.sdepart IS NULL OR $1 = ANY (string_to_array(s.sdepart, ',')))
        GROUP BY sg.stokgrupid, sg.kodu, sg.adi) g $$;

-- Creates a product in a group with its price, currency, image, calories, description, departments
-- (the comma list that the menu reads), POS type and waiter group.
CREATE FUNCTION mpos_urunolustur(stokgrupid text, name text, fiyat double precision, parabirimi text, stokresim text,
    kalori text, aciklama text, departman text, posturu text, ggrup text) RETURNS TABLE (yeniurun integer)
    LANGUAGE sql AS $$
    INSERT INTO stok (stokgrupid, adi, sfiyat, sfiyat1, birim, stokresim, kalori, ekbilgi, sdepart, posturu, ggrup)
    VALUES ($1::integer, $2, $3, $3, nullif($4, ''), nullif($5, ''), nullif($6, ''), nullif($7, ''), nullif($8, ''),
        nullif($9, ''), nullif($10, ''))
    RETURNING stokid $$;

-- Creates a product in a group; every value comes as text.
CREATE FUNCTION mpos_urunolusturma(stokgrupid text, adi text, fiyat text, birim text, resim text, kalori text,
    ekbilgi text) RETURNS TABLE (yeniurun integer) LANGUAGE sql AS $$
    SELECT * FROM mpos_urunolustur($1, $2, nullif(replace($3, ',', '.'), '')::double precision, $4, $5, $6, $7,
        NULL, NULL, NULL) $$;

CREATE FUNCTION mpos_departmanlist() RETURNS TABLE (kodu text, adi text) LANGUAGE sql AS $$
    SELECT d.kodu, d.adi FROM departman d ORDER BY d.kodu $$;

-- Every department with its tables, as XML.
CREATE FUNCTION mpos_departman_masalistesi() RETURNS TABLE (departmanlar xml) LANGUAGE sql AS $$
    SELECT xmlelement(name "DEPARTMANLAR", xmlagg(xmlelement(name "DEPARTMAN", xmlforest(d.kodu AS "KODU", d.adi AS "ADI"),
        xmlelement(name "MASALAR", (SELECT xmlagg(xmlelement(name "MASA", xmlforest(m.masano AS "MASANO",
            m.masagrup AS "MASAGRUP", m.sezlong AS "SEZLONG")) ORDER BY m.id) FROM masa m WHERE m.depkodu = d.kodu)))
        ORDER BY d.kodu))
    FROM departman d $$;

-- A hotel guest by room number or by card number.
CREATE FUNCTION mpos_bakiyegoster(odano text, kartno text) RETURNS SETOF misafir LANGUAGE sql AS $$
    SELECT * FROM misafir m WHERE (coalesce($1, '') <> '' AND m.odano = $1) OR (coalesce($2, '') <> '' AND m.kno = $2) $$;

-- Stores a SignalR connection id on the waiter, named by its id or its code.
CREATE FUNCTION mpos_modifysignalrid(garsonkodu text, signalrid text) RETURNS TABLE (garson integer) LANGUAGE sql AS $$
    UPDATE garson SET signalid = $2 WHERE id::text = $1 OR gkodu = $1 RETURNING id $$;
